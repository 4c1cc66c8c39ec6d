using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tank unit: drives its hull from the controller's move axes with forces, and fires its barrels
/// (and, on the MammothTank, the grenade launcher) through rotating muzzle-flash dummies. The
/// controllers only aim and pull the triggers.
/// </summary>
public class Tank : Unit
{
	public TankData tankData;
	/// <summary>
	/// Drive settings from "TankDriveSettings"; the same fields and engine sound as a boat's sailing.
	/// </summary>
	public BoatSailData tankDriveData;

	SFX3DData soundData;
	SFX3DData soundData2;

	protected override void InitializeSpecific()
	{
		tankData = new TankData();
		tankData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["TankSettings"].d[unitData.typeSetting].d, unitData.typeSetting, tankData) as TankData;
		// The grenade launcher waits one full interval before its first barrage.
		tankData.currentRof = 0;
		tankData.currentRof2 = tankData.rof2;

		tankDriveData = new BoatSailData();
		tankDriveData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["TankDriveSettings"].d[unitData.typeSetting].d, unitData.typeSetting, tankDriveData) as BoatSailData;

		tankData.turret = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Turret");
		tankData.launcher = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Launcher");

		// One barrel is named "<prefab>_Barrel"; several are numbered 1 to 3.
		tankData.barrels = new List<GameObject>();
		GameObject barrel = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Barrel");
		if (barrel != null) { tankData.barrels.Add(barrel); }
		for (int i = 1; i < 4; i++)
		{
			barrel = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Barrel" + i);
			if (barrel != null) { tankData.barrels.Add(barrel); }
		}

		// Muzzle dummies 1 to 3 for each weapon; gaps are skipped.
		tankData.muzzleFlashes = new List<GameObject>();
		for (int i = 1; i < 4; i++)
		{
			GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");
			if (dummy == null) { continue; }
			tankData.muzzleFlashes.Add(dummy);
			GameObject go = Loader.LoadGameObject("Effects/" + tankData.muzzleFlash + "_PS");
			go.transform.ResetToParent(dummy);
		}
		tankData.muzzleFlashes2 = new List<GameObject>();
		for (int i = 1; i < 4; i++)
		{
			GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash2_" + i + "_Dummy");
			if (dummy == null) { continue; }
			tankData.muzzleFlashes2.Add(dummy);
			GameObject go = Loader.LoadGameObject("Effects/" + tankData.muzzleFlash2 + "_PS");
			go.transform.ResetToParent(dummy);
		}

		tankData.rigidBody = gameObject.AddComponent<Rigidbody>();
		tankData.rigidBody.mass = unitData.mass;
		// Pitch and roll are frozen so the tank stays upright and only yaws.
		tankData.rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

		tankData.rumbleData1 = Rumble.GetData(unitData.prefab);
		tankData.rumbleData2 = Rumble.GetData(unitData.prefab + "Secondary");
	}

	/// <summary>
	/// No controller moves the hull, so the tank drives itself from the controller's move axes:
	/// throttle toward maxSpeed (half of it in reverse), yaw torque from the horizontal axis, grip
	/// against sliding and drag when the throttle is released. The AI leaves both axes at 0.
	/// </summary>
	protected override void UpdateSpecific()
	{
		Rigidbody rigidBody = tankData.rigidBody;
		float mass = rigidBody.mass;
		tankDriveData.currentSpeed = Vector3.Dot(rigidBody.velocity, transform.forward);
		if (Mathf.Abs(tankDriveData.currentSpeed) < 0.1f) { tankDriveData.currentSpeed = 0; }
		tankDriveData.currentSpeedPerc = tankDriveData.currentSpeed / tankDriveData.maxSpeed;

		float throttle = controller.verMoveAxis;
		if (throttle > 0.01f)
		{
			// The gap is capped at 30 so a standing tank does not get a huge push.
			float speedGap = Mathf.Min(tankDriveData.maxSpeed - tankDriveData.currentSpeed, 30f);
			rigidBody.AddRelativeForce(new Vector3(0, 0, 1) * (throttle * mass * speedGap * tankDriveData.accelerationGain));
		}
		else if (throttle < -0.01f)
		{
			// Both factors are negative while slower than the reverse target, so the push points back.
			float speedGap = -tankDriveData.maxSpeed * 0.5f - tankDriveData.currentSpeed;
			rigidBody.AddRelativeForce(new Vector3(0, 0, -1) * (throttle * mass * speedGap * tankDriveData.decelerationGain));
		}
		else
		{
			rigidBody.AddRelativeForce(new Vector3(0, 0, -1) * (tankDriveData.currentSpeed * tankDriveData.drag * mass));
		}

		// Steering turns the hull on the spot too; in reverse the turn flips as with a rudder.
		float steer = tankDriveData.currentSpeed < 0 ? -controller.horMoveAxis : controller.horMoveAxis;
		float yawRate = Vector3.Dot(rigidBody.angularVelocity, transform.up);
		rigidBody.AddRelativeTorque(Vector3.up * ((steer - yawRate) * tankDriveData.turnGain * mass));

		// Grip: sideways velocity is pushed back.
		float dotRight = Vector3.Dot(transform.right, rigidBody.velocity);
		rigidBody.AddRelativeForce(new Vector3(1, 0, 0) * (-dotRight * mass * tankDriveData.grip));
	}

	protected override void EnterUnitSpecific()
	{
		// TankUserController.Destroy stops this sound whenever the driver's controller goes.
		tankDriveData.sound = gameObject.AddComponent<BoatSailSound>();
		tankDriveData.sound.Initialize(unitData.prefab, tankDriveData, controller);
	}

	public override void Disable(bool aState)
	{
		tankData.rigidBody.isKinematic = aState;
	}

	public void Fire1(HitData aHitData)
	{
		// currentBarrel is 1-based; barrels and muzzles pair up by number, and a single barrel
		// serves every muzzle.
		tankData.currentBarrel = tankData.currentBarrel.WrapAdd(tankData.muzzleFlashes.Count);
		GameObject muzzleFlash = tankData.muzzleFlashes[tankData.currentBarrel - 1];
		GameObject barrel = tankData.barrels[Mathf.Min(tankData.currentBarrel, tankData.barrels.Count) - 1];

		ProjectileData projectileData = ProjectileManager.AddProjectile(tankData.projectile, muzzleFlash.transform.position, barrel.transform.forward, unitData.owner, aHitData);
		projectileData.sender = gameObject;
		if (unitInUseData.AI)
		{
			// AI shells expire once they have travelled the aim range.
			projectileData.ResetLifeTimeOnDistance(tankData.idleToAimRange);
		}

		if (soundData != null) { soundData.Destroy(); }
		soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + tankData.sound, muzzleFlash, unitData.prefab + "Fire");

		muzzleFlash.PlayInChildren();
		LightManager.AddLightFlash(tankData.lightFlash, muzzleFlash.transform.position);
		CameraManager.AddShake(muzzleFlash.transform.position, 15f, Vector3.one * tankData.shake);
		controller.Rumble(tankData.rumbleData1);
	}

	/// <summary>
	/// MammothTank grenades, lobbed along the launcher, which both controllers pitch upward.
	/// </summary>
	public void Fire2(HitData aHitData)
	{
		tankData.currentBarrel2 = tankData.currentBarrel2.WrapAdd(tankData.muzzleFlashes2.Count);
		GameObject muzzleFlash = tankData.muzzleFlashes2[tankData.currentBarrel2 - 1];

		ProjectileData projectileData = ProjectileManager.AddProjectile(tankData.projectile2, muzzleFlash.transform.position, tankData.launcher.transform.forward, unitData.owner, aHitData);
		projectileData.sender = gameObject;

		if (soundData2 != null) { soundData2.Destroy(); }
		soundData2 = Scripts.audioManager.PlaySFX3D("Weapons/" + tankData.sound2, muzzleFlash, unitData.prefab + "Fire2");

		muzzleFlash.PlayInChildren();
		LightManager.AddLightFlash(tankData.lightFlash2, muzzleFlash.transform.position);
		CameraManager.AddShake(muzzleFlash.transform.position, 20f, Vector3.one * tankData.shake2);
		controller.Rumble(tankData.rumbleData2);
	}
}
