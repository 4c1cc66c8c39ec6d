/*
 * Base class for a man's weapon. Initialize must run first: it loads the weapon prefab under the
 * man's weapon bone, attaches the muzzle effect, fetches rumble data and stores the man and camera
 * that Update later reads. Update runs each frame with the trigger state and a raycast; it counts
 * down the fire interval and, when due, fires one projectile toward the hit point or the camera's
 * forward, with muzzle effect, sound, shake, rumble and ammo use. A fade-in of the weapon's
 * materials runs alongside until fully opaque, and subclasses override Update or Initialize to
 * change how shots are made.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ManWeaponData
{
	/// <summary>
	/// Keeps the configured fire interval, because rof itself is reused as the countdown to the
	/// next shot.
	/// </summary>
	internal	float			sourceRof;
	internal	int				sourceAmmo;
	internal	Man				man;
	internal	GameObject		cameraRef;
	[HideInInspector]
	public		GameObject		weaponObject;
	[HideInInspector]
	public		GameObject		muzzleFlashObject; // The actual weapon muzzle
	[HideInInspector]
	public		GameObject		muzzleFlashEffectObject; // The effect (for now, this is just particle effect - must be destroyed at some point)
	internal	HitData			hitData;
	internal	Vector3			initialDirection;
	internal	float			deltaTime;
	internal	SFX3DData		soundData;
	internal	float			animationHold;
	internal	float			animationTimer;
	internal	RumbleData		rumbleData;
	public		string			name					= "DefaultWeapon";
	public		string			prefab					= "ManGun";
	public		float			rof						= 0.1f;
	/// <summary>
	/// -1 means unlimited; only a positive count is spent.
	/// </summary>
	public		int				ammo					= -1;
	public		float			shake					= 20f;
	internal	float			shakeDuration			= 0.03f;
	public		string			projectile				= "ManBullet1";
	public		string			muzzleFlash				= "ManMuzzleFlash";
	public		string			sound					= "PlayerWeapon";
	public		float			vibration				= 0.15f;
	internal	Dictionary<Renderer, Material[]>	animationMeshRenderers	= new Dictionary<Renderer, Material[]>();
	public		bool			materialAnimation		= true;
	internal	float			animationDuration		= 1.0f;
	
	
	public virtual GameObject Initialize(Man aMan)
	{
		return Initialize(aMan, true);
	}
	
	
	public virtual GameObject Initialize(Man aMan, bool anAnimation)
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
		
		// Get rumble data
		rumbleData = Rumble.GetData(prefab);
		
		return muzzleFlashObject;
	}
	
	
	public virtual void Update(bool aFire, bool aHitResult, RaycastHit aRaycastHit, Vector3 aMuzzleFlashPosition)
	{
		if (materialAnimation)
		{
			MaterialAnimation();
		}
		
		deltaTime = Time.deltaTime;
		
		if (!aFire)
		{
			rof = 0;
		}
		else
		{
			// With rof 0.1 and 0.016 s frames, the first frame fires at once because rof was 0,
			// then the countdown reaches -0.012 on the seventh frame and fires again; leftover
			// time is dropped, so at most one shot per frame.
			rof -= deltaTime;
			if (rof <= 0)
			{
				rof = sourceRof;
				
				initialDirection = cameraRef.transform.forward;
				// Aims from the muzzle at the hit only when it lies beyond the camera-to-man
				// distance, so hits between camera and man fall back to the camera's forward and
				// an empty HitData.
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
					// Destroying the previous sound first leaves at most one firing sound per
					// weapon.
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
					// Reaching 0 from a positive count calls man.SetWeapon(); a count starting at
					// 0 or below is never reduced.
					--ammo;
					if (ammo == 0)
					{
						man.SetWeapon();
					}
				}
			}
		}
	}
	
	
	public virtual void SetupMaterialAnimation()
	{
		// Collects the shared materials of enabled mesh renderers; these are the material assets
		// themselves, so the fade also shows on any other object using them.
		animationMeshRenderers = new Dictionary<Renderer, Material[]>();
		MeshRenderer[] meshRenderers = weaponObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in meshRenderers)
		{
			if (!mr.enabled)
				continue;
			animationMeshRenderers[mr] = mr.sharedMaterials;
		}
		
		// Initialize the animation (set the alpha fields to 0)
		foreach (KeyValuePair<Renderer, Material[]> animation in animationMeshRenderers)
			foreach (Material mat in animation.Value)
			{
				Color c = mat.color;
				c.a = 0f;
				mat.color = c;
				mat.SetFloat("_EdgeWidth", 0f);
			}
		
		animationTimer = 0f;
		materialAnimation = true;
	}
	
	
	public virtual void MaterialAnimation()
	{
		// animationHold delays the fade; the timer advances only once it has run out.
		animationHold = Mathf.Max(0f, animationHold - deltaTime);
		if (animationHold > 0f)
			return;
		
		animationTimer += deltaTime;
		// With a 1 s duration and 0.02 s frames alpha reaches 1 after 50 frames; the Min clamp
		// lets the exact comparison with 1 below succeed.
		float tempT = Mathf.Min(1f, animationTimer / animationDuration);
		
		foreach (KeyValuePair<Renderer, Material[]> animation in animationMeshRenderers)
			foreach (Material mat in animation.Value)
			{
				Color c = mat.color;
				c.a = tempT;
				mat.color = c;
				mat.SetFloat("_EdgeWidth", 0.053f);
			}
		
		if (tempT == 1f)
		{
			materialAnimation = false;
		}
	}
	
	
	public virtual void ResetMaterialAnimation()
	{
		animationHold = 0.0f;
		// Setting the timer to the full duration makes the next step reach alpha 1 at once and end
		// the animation.
		animationTimer = animationDuration;
		MaterialAnimation();
	}
	
	
	public virtual void DestroyWeapon()
	{
		UnityEngine.Object.Destroy(weaponObject);
		UnityEngine.Object.Destroy(muzzleFlashObject);
	}
}
