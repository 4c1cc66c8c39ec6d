/*
 * Runs a turret unit: it loads the turret's settings, finds its base, turret and barrel parts and
 * its muzzle points, and spawns projectiles with their sound, light, shake and rumble effects.
 * TurretAIController and TurretUserController turn the turret and barrel and call Fire with a
 * HitData each time their fire countdown runs out. TurretData is the state these three classes
 * share. The controllers write currentRof and currentAngle, and Fire advances currentBarrel, which
 * TurretUserController reads to pick its ray origin.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

[System.Serializable]
public class TurretData
{
	public GameObject body;
	public GameObject turret;
	public GameObject barrel;
	public List<GameObject> muzzleFlashes; //0, 1 OR 2
	
	public string projectile = "None";
	public float idleToAimRange;
	public float aimSpeed;
	public float aimToFireAngle;
	/// <summary>
	/// Seconds between shots. After each shot the controllers set currentRof to this value and then
	/// lower it by the frame time.
	/// </summary>
	public float rof;
	public float currentRof;
	/// <summary>
	/// Degrees still left between the turret's current yaw and the yaw that faces the target.
	/// TurretAIController writes it after each turn step and compares it with aimToFireAngle.
	/// </summary>
	public float currentAngle;
	
	public string lightFlash = "None";
	public string muzzleFlash = "None";
	public string sound = "None";
	
	public float shake;
	
	public RumbleData rumbleData;
	
	/// <summary>
	/// One-based index of the muzzle that fired last, so the muzzle is read as
	/// muzzleFlashes[currentBarrel - 1].
	/// </summary>
	public int currentBarrel = 1;
}

public class Turret : Unit
{
	public TurretData turretData;
	SFX3DData soundData;
	
	protected override void InitializeSpecific()
	{
		turretData = new TurretData();
		// Settings come from the "TurretSettings" entry keyed by typeSetting, and the same key is
		// passed to the parser.
		turretData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["TurretSettings"].d[unitData.typeSetting].d, unitData.typeSetting, turretData) as TurretData;
		if (UnitManager.rapidFire && (unitData.prefab == "GunTurret" || unitData.prefab == "LaserTurret")) {
			turretData.rof *= UnitManager.rapidFireMultiplier;
		}
		turretData.currentRof = 0;
		
		turretData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Base");
		turretData.turret = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Turret");
		turretData.barrel = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Barrel");
		
		turretData.muzzleFlashes = new List<GameObject>();
		// Checks for muzzle dummies numbered 1 to 3 and skips any that are missing, so
		// muzzleFlashes holds only the dummies found. Each found dummy gets its own muzzle flash
		// effect parented to it.
		for (int i = 1; i < 4; i++) {
			GameObject aMuzzleFlashDummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");
			if (aMuzzleFlashDummy == null) { continue; }
			turretData.muzzleFlashes.Add(aMuzzleFlashDummy);
			GameObject go = Loader.LoadGameObject("Effects/" + turretData.muzzleFlash + "_PS");
			go.transform.ResetToParent(aMuzzleFlashDummy);
		}
		
		turretData.rumbleData = Rumble.GetData(unitData.prefab);
	}
	
	protected override void EnterUnitSpecific()
	{
		if (unitData.prefab == "TeslaCoil") {
			Vector3 lookAt = turretData.turret.transform.position + unitInUseData.man.manData.camera.transform.forward.SetY(0).normalized;
			turretData.turret.transform.LookAt(lookAt);
		}
	}
	
	public void Fire(HitData aHitData)
	{
		// Moves to the next muzzle, wrapping at the muzzle count, so successive shots cycle
		// through the muzzles.
		turretData.currentBarrel = turretData.currentBarrel.WrapAdd(turretData.muzzleFlashes.Count);
		GameObject muzzleFlash = turretData.muzzleFlashes[turretData.currentBarrel - 1];
		Vector3 direction;
		// A TeslaCoil aims at the hit point when the HitData reports a hit or when no player is in
		// the turret, and otherwise uses the player's camera forward. Other turrets always shoot
		// along the barrel.
		if (unitData.typeSetting == "TeslaCoil") {
			if (aHitData.result || !unitInUseData.inUse) {
				direction = ( aHitData.position - muzzleFlash.transform.position ).normalized;
			}
			else {
				direction = cameraRef.transform.forward;
			}
		}
		else {
			direction = turretData.barrel.transform.forward;
		}
		ProjectileData aProjectileData = ProjectileManager.AddProjectile(turretData.projectile, muzzleFlash.transform.position, direction, unitData.owner, aHitData);
		if (unitInUseData.AI) {
			// AI shots get a lifetime matched to the turret's engage range.
			aProjectileData.ResetLifeTimeOnDistance(turretData.idleToAimRange);
		}
		// Unit.Damage returns early when sender is the damaged object, so the turret is not hit by
		// its own projectiles.
		aProjectileData.sender = gameObject;
		if (UnitManager.rapidFire) {
			if (unitData.prefab == "GunTurret" || unitData.prefab == "LaserTurret") {
				aProjectileData.damage *= UnitManager.rapidFireMultiplier;
			}
		}
		// Only one fire sound per turret plays at a time, because the previous one is destroyed
		// before a new one starts.
		if (soundData != null) {
			soundData.Destroy();
		}
		soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + turretData.sound, muzzleFlash, unitData.prefab + "Fire");
		muzzleFlash.PlayInChildren();
		LightManager.AddLightFlash(turretData.lightFlash, muzzleFlash.transform.position);
		CameraManager.AddShake(muzzleFlash.transform.position, 15, Vector3.one * turretData.shake);
		controller.Rumble(turretData.rumbleData);
	}
}
