/*
 * Laser weapon that repeats the ManWeaponData firing cycle but spawns each projectile 0.2 units
 * ahead of the muzzle along the aim direction.
 */
using UnityEngine;

public class ManLaser : ManWeaponData
{
	public override void Update(bool aFire, bool aHitResult, RaycastHit aRaycastHit, Vector3 aMuzzleFlashPosition)
	{
		if (materialAnimation)
		{
			MaterialAnimation();
		}
		
		deltaTime = Time.deltaTime;
		
		if (!aFire)
		{
			// Zeroing the countdown while the trigger is up lets the next press fire on its first
			// frame.
			rof = 0;
		}
		else
		{
			rof -= deltaTime;
			if (rof <= 0)
			{
				rof = sourceRof;
				
				initialDirection = cameraRef.transform.forward;
				// A hit nearer than the camera-to-man distance is ignored and the camera's forward
				// is used.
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
				ProjectileManager.AddProjectile(projectile, aMuzzleFlashPosition + (initialDirection * 0.2f), initialDirection, man.gameObject, hitData);
				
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
