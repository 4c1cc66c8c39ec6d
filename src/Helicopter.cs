using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helicopter unit: builds its parts and effects from settings, spins its rotors, fires a gun and
/// (on the HeavyHelicopter) rockets, and spins down in a crash when destroyed. HelicopterAIController
/// or, with the Man aboard, HelicopterUserController flies it.
/// </summary>
public class Helicopter : Unit
{
	public HelicopterData helicopterData;
	SFX3DData soundData;
	SFX3DData soundData2;
	int crashSpin;

	protected override void InitializeSpecific()
	{
		helicopterData = new HelicopterData();
		helicopterData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["HelicopterSettings"].d[unitData.typeSetting].d, unitData.typeSetting, helicopterData) as HelicopterData;
		helicopterData.currentRof = 0;

		helicopterData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Body");
		helicopterData.mainRotor = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_MainRotor");
		helicopterData.tailRotor = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_TailRotor");
		helicopterData.gun = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Gun");
		helicopterData.launcher = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Launcher");

		// Muzzle dummies 1 to 3 for each weapon; gaps are skipped.
		helicopterData.muzzleFlashes = new List<GameObject>();
		for (int i = 1; i < 4; i++)
		{
			GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");
			if (dummy == null) { continue; }
			helicopterData.muzzleFlashes.Add(dummy);
			GameObject go = Loader.LoadGameObject("Effects/" + helicopterData.muzzleFlash + "_PS");
			go.transform.ResetToParent(dummy);
		}
		helicopterData.muzzleFlashes2 = new List<GameObject>();
		for (int i = 1; i < 4; i++)
		{
			GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash2_" + i + "_Dummy");
			if (dummy == null) { continue; }
			helicopterData.muzzleFlashes2.Add(dummy);
			GameObject go = Loader.LoadGameObject("Effects/" + helicopterData.muzzleFlash2 + "_PS");
			go.transform.ResetToParent(dummy);
		}

		helicopterData.rigidBody = gameObject.AddComponent<Rigidbody>();
		helicopterData.rigidBody.mass = unitData.mass;
		helicopterData.rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		helicopterData.rigidBody.useGravity = false;
		helicopterData.rigidBody.freezeRotation = true;
		helicopterData.collider = unit.GetComponent<MeshCollider>();
		UnitManager.SetupUnitCollisionRouter(gameObject);

		// The rotor loop starts muted and is turned on in InitializeAfterDelay.
		helicopterData.rotorSound = Scripts.audioManager.PlaySFX3D("Vehicles/HelicopterLoop", helicopterData.mainRotor, "Helicopter");
		helicopterData.rotorSound.audioSource.enabled = false;

		helicopterData.rumbleData1 = Rumble.GetData(unitData.prefab);
		helicopterData.rumbleData2 = Rumble.GetData(unitData.prefab + "Secondary");
	}

	protected override void InitializeAfterDelay()
	{
		initializedAfterDelay = true;

		if (helicopterData.rotorSound.audioSource != null)
		{
			helicopterData.rotorSound.audioSource.enabled = true;
		}
	}

	protected override void UpdateSpecific()
	{
		// rotorSpeed is set by the controller; the main rotor turns about its up axis, the tail rotor about
		// its side axis.
		helicopterData.mainRotor.transform.Rotate(new Vector3(0, helicopterData.rotorSpeed * 2, 0));
		helicopterData.tailRotor.transform.Rotate(new Vector3(helicopterData.rotorSpeed * 2, 0, 0));
	}

	protected override void EnterUnitSpecific()
	{
		helicopterData.body.transform.localRotation = Quaternion.identity;
	}

	public override void Disable(bool aState)
	{
		helicopterData.rigidBody.isKinematic = aState;
	}

	public void Fire1(HitData aHitData)
	{
		helicopterData.currentBarrel = helicopterData.currentBarrel.WrapAdd(helicopterData.muzzleFlashes.Count);
		GameObject muzzleFlash = helicopterData.muzzleFlashes[helicopterData.currentBarrel - 1];
		// The controller aims the gun, so shots follow it.
		ProjectileData projectileData = ProjectileManager.AddProjectile(helicopterData.projectile, muzzleFlash.transform.position, helicopterData.gun.transform.forward, unitData.owner, aHitData);
		projectileData.sender = gameObject;
		if (unitInUseData.AI)
		{
			projectileData.ResetLifeTimeOnDistance(helicopterData.idleToAimRange);
		}

		if (soundData != null) { soundData.Destroy(); }
		soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + helicopterData.sound, muzzleFlash, unitData.prefab + "Fire");

		muzzleFlash.PlayInChildren();
		LightManager.AddLightFlash(helicopterData.lightFlash, muzzleFlash.transform.position);
		CameraManager.AddShake(muzzleFlash.transform.position, 25f, Vector3.one * helicopterData.shake);
		controller.Rumble(helicopterData.rumbleData1);
	}

	/// <summary>
	/// HeavyHelicopter rockets along the launcher, which the AI turns with the gun.
	/// </summary>
	public void Fire2(HitData aHitData)
	{
		helicopterData.currentBarrel2 = helicopterData.currentBarrel2.WrapAdd(helicopterData.muzzleFlashes2.Count);
		GameObject muzzleFlash = helicopterData.muzzleFlashes2[helicopterData.currentBarrel2 - 1];
		ProjectileData projectileData = ProjectileManager.AddProjectile(helicopterData.projectile2, muzzleFlash.transform.position, helicopterData.launcher.transform.forward, unitData.owner, aHitData);
		projectileData.sender = gameObject;

		if (soundData2 != null) { soundData2.Destroy(); }
		soundData2 = Scripts.audioManager.PlaySFX3D("Weapons/" + helicopterData.sound2, muzzleFlash, unitData.prefab + "Fire2");

		muzzleFlash.PlayInChildren();
		LightManager.AddLightFlash(helicopterData.lightFlash2, muzzleFlash.transform.position);
		CameraManager.AddShake(muzzleFlash.transform.position, 25f, Vector3.one * helicopterData.shake2);
		controller.Rumble(helicopterData.rumbleData2);
	}

	/// <summary>
	/// As the other aerial units: at 0 health the helicopter crashes instead of exploding at once.
	/// </summary>
	public override void Damage(ProjectileData aProjectileData)
	{
		if (unitData.destroyed || aProjectileData.sender == gameObject) { return; }
		// Shots sent by a unit with no owner do no damage.
		if (aProjectileData.sender != null && aProjectileData.sender.GetComponent<Unit>() != null && aProjectileData.owner == null) { return; }

		unitData.health -= aProjectileData.damage;
		lastDamagedBy = aProjectileData.owner;

		if (unitData.health <= 0) { AddCrashEffect(); }

		if (unitData.health <= 10 && !unitData.damageEffect && !unitData.destroyed) { AddDamageEffect(); }

		foreach (KeyValuePair<Renderer, Material[]> sourceSet in source)
		{
			sourceSet.Key.sharedMaterial = hit;
		}
		hitDuration = Time.deltaTime * hitFrames;
		hitMaterialsOn = true;
	}

	public override void AddCrashEffect()
	{
		if (unitData.crashEffect) { return; }

		unitData.unitCrashEffect = gameObject.AddComponent<UnitCrashEffect>();
		unitData.unitCrashEffect.Initialize(this, controller.playerInput);

		helicopterData.rotorSound.Destroy();

		Rigidbody rigidBody = helicopterData.rigidBody;
		rigidBody.useGravity = true;
		rigidBody.freezeRotation = false;

		// It falls spinning about its up axis, to a random side (-1 or 1).
		crashSpin = Random.Range(0, 2) * 2 - 1;
		rigidBody.AddTorque(new Vector3(0, rigidBody.mass * 8e2f * crashSpin, 0));
	}

	public override void UpdateCrashEffect()
	{
		// The spin is kept up while it falls.
		Rigidbody rigidBody = helicopterData.rigidBody;
		rigidBody.AddTorque(new Vector3(0, rigidBody.mass * 70f * crashSpin, 0));
	}

	/// <summary>
	/// AirDamage (blasts that throw things around) leaves aerial units alone, as JetFighter and Zeppelin.
	/// </summary>
	public override void AirDamage(ProjectileData aProjectileData)
	{
	}
}
