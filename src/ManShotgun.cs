/*
 * Shotgun weapon that follows the ManWeaponData firing cycle but fires projectilesPerShot
 * projectiles per shot, each turned off the aim direction by a random spread, while sound, shake,
 * rumble and ammo count once per shot.
 */
using UnityEngine;

public class ManShotgun : ManWeaponData
{
	public	int		projectilesPerShot	= 7;
	public	float	accuracy			= 0.7f;
	public	float	accuracyAngle		= 35f;
	
	
	public override void Update(bool aFire, bool aHitResult, RaycastHit aRaycastHit, Vector3 aMuzzleFlashPosition)
	{
		if (materialAnimation)
			MaterialAnimation();
		
		deltaTime = Time.deltaTime;
		
		if (!aFire)
		{
			rof = 0;
		}
		else
		{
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
				
				if (muzzleFlash != "None")
				{
					muzzleFlashObject.PlayInChildren();
				}
				
				// Projectiles
				float aiming = Mathf.Max(0.01f, accuracy);
				// Spread factor is 1 - accuracy, with accuracy floored at 0.01 and the result at
				// 0: the default 0.7 gives 0.3, so each projectile turns up to 35 * 0.3 = 10.5
				// degrees; accuracy of 1 or more gives no spread.
				aiming = Mathf.Max(0, 1 - aiming);
				for (int i = 1; i <= projectilesPerShot; ++i)
				{
					// The random axis can lie close to the aim direction, so the actual deviation
					// may be smaller than the rolled angle.
					Vector3 tempInitialDirection = Quaternion.AngleAxis(Random.Range(-accuracyAngle, accuracyAngle) * aiming, Random.onUnitSphere) * initialDirection;
					ProjectileManager.AddProjectile(projectile, aMuzzleFlashPosition, tempInitialDirection, man.gameObject, hitData);
				}
				
				// Sound
				if (soundData != null)
					soundData.Destroy();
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
						man.SetWeapon();
				}
			}
		}
	}
}
