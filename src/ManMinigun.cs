/*
 * Minigun weapon whose barrel spins while firing and slows down after release, on top of the
 * ManWeaponData firing cycle. Its Initialize repeats the base setup without calling it, then finds
 * the barrel child by name and records the spin speed as the maximum. Update turns the barrel each
 * frame before running the same shot timer, hit test and effects as the base class.
 */
using UnityEngine;

public class ManMinigun : ManWeaponData
{
	public	GameObject	barrel;
	public	float		rotateSpeed = 2400.0f;
	public	float		rotateDrag = 0.9f;
	public	float		maxRotateSpeed;
	
	
	public override GameObject Initialize(Man aMan)
	{
		return Initialize(aMan, true);
	}
	
	
	public override GameObject Initialize(Man aMan, bool anAnimation)
	{
		sourceRof = rof;
		sourceAmmo = ammo;
		man = aMan;
		cameraRef = man.manData.camera;
		weaponObject = (GameObject)Loader.LoadGameObject("Man/Weapons/" + prefab + "_Prefab");
		weaponObject.transform.ResetToParent(man.weaponBone);
		
		muzzleFlashObject = weaponObject.FindChild("MuzzleFlash_Dummy");
		muzzleFlashEffectObject = (GameObject)Loader.LoadGameObject("Effects/" + muzzleFlash + "_PS");
		muzzleFlashEffectObject.transform.ResetToParent(muzzleFlashObject);
		
		if (anAnimation)
		{
			SetupMaterialAnimation();
			MaterialAnimation();
		}
		
		barrel = weaponObject.FindChild("ManMinigunBarrels");
		
		// Stored because rotateSpeed itself decays while idle and is restored to this value when
		// firing resumes.
		maxRotateSpeed = rotateSpeed;
		
		rumbleData = Rumble.GetData(prefab);
		
		return muzzleFlashObject;
	}
	
	
	public override void Update(bool aFire, bool aHitResult, RaycastHit aRaycastHit, Vector3 aMuzzleFlashPosition)
	{
		if (materialAnimation)
		{
			MaterialAnimation();
		}
		
		// Uses the deltaTime kept from the previous call, since it is refreshed only on the next
		// line.
		barrel.transform.Rotate(rotateSpeed * deltaTime, 0, 0);
		
		deltaTime = Time.deltaTime;
		
		if (!aFire)
		{
			rof = 0;
			// Drag is applied per frame, so the slowdown depends on frame rate: 2400 becomes 2160
			// and then 1944 after two idle frames, nearing zero without reaching it.
			rotateSpeed *= rotateDrag;
		}
		else
		{
			// Firing snaps the spin back to full speed at once.
			rotateSpeed = maxRotateSpeed;
			rof -= deltaTime;
			if (rof <= 0)
			{
				rof = sourceRof;
				
				initialDirection = cameraRef.transform.forward;
				if ((aHitResult) && (aRaycastHit.distance > (cameraRef.transform.position - man.gameObject.transform.position).magnitude))
				{
					hitData = ProjectileManager.RayCastHitToHitData(aRaycastHit);
					initialDirection = aRaycastHit.point - aMuzzleFlashPosition;
					hitData.distance = initialDirection.magnitude;
					initialDirection.Normalize();
				}
				else
				{
					hitData = new HitData();
				}
				
				// Particles
				if (muzzleFlash != "None")
				{
					muzzleFlashObject.PlayInChildren();
				}
				
				// Projectile
				ProjectileManager.AddProjectile(projectile, aMuzzleFlashPosition, initialDirection, man.gameObject, hitData);
				
				// Sound
				if (soundData != null)
				{
					soundData.Destroy();
				}
				soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + sound, muzzleFlashObject, "ManGun");
				
				// Camera
				CameraManager.AddShake(aMuzzleFlashPosition, shake, shakeDuration);
				
				// Rumble
				man.controller.Rumble(rumbleData);
				
				// Ammo
				if (ammo > 0)
				{
					--ammo;
					if (ammo == 0)
					{
						man.SetWeapon();
					}
				}
			}
		}
	}
}
