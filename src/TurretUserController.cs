/*
 * Lets a player steer and fire a turret they have entered. It enables the "Turrets" input map,
 * turns the turret in yaw from the horizontal axis, and passes the vertical axis to the player's
 * camera. A ray along the camera's view points the barrel and fills the HitData that Turret.Fire
 * receives. Holding fire shoots once per rof seconds. Pressing exit calls Unit.ExitUnit, which
 * puts an AI controller in place of this one and calls Destroy here.
 */
using UnityEngine;
using Rewired;

public class TurretUserController : UnitInputController
{
	Turret turret;
	TurretData turretData;
	
	float deltaTime;
	
	public HitData hitData;
	
	GameObject cameraObject;
	Ray ray;
	RaycastHit rayCastHit;
	LayerMask layerMask;
	
	public override void InitializeSpecific()
	{
		turret = gameObject.GetComponent<Turret>();
		turretData = turret.turretData;
		
		hitData = new HitData();
		
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;
		
		InputManager.SetManUnitMapping(playerInput, "Turrets", true);
	}
	
	public override void Update()
	{
		// Nothing runs while paused, not even the base update.
		if (Data.pause) { return; }
		
		base.Update();
		
		deltaTime = Time.deltaTime;
		
		primaryFire = playerInput.GetButton("Fire Primary");
		use = playerInput.GetButtonDown("Exit Unit");
		horViewAxis = playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity;
		verViewAxis = playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity;
		
		if (lastUsedControllerType == ControllerType.Joystick) {
			horViewAxis *= GameData.joystickMultiplier;
			verViewAxis *= GameData.joystickMultiplier;
		}
		
		// Horizontal input turns the turret directly, while the vertical look goes through the
		// camera script.
		turretData.turret.transform.Rotate(0, horViewAxis, 0);
		unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis; //prevent gimbal lock
		
		GameObject muzzleFlash = turretData.muzzleFlashes[turretData.currentBarrel - 1];
		
		// The ray starts ahead of the camera by the camera-to-muzzle distance, so anything nearer
		// than the muzzle is not hit. For example, with the camera 6 units from the muzzle, the
		// ray starts 6 units along the view.
		Vector3 rayOrigin = cameraObject.transform.position;
		float distance = (cameraObject.transform.position - muzzleFlash.transform.position).magnitude;
		rayOrigin += cameraObject.transform.forward * distance;
		ray = new Ray(rayOrigin, cameraObject.transform.forward);
		Vector3 target = ray.origin + ray.direction * 1000;
		// With no hit within 1000 units, the barrel aims at the point 1000 units along the ray and
		// Fire gets a fresh HitData.
		if (Physics.Raycast(ray, out rayCastHit, 1000, layerMask)) {
			target = rayCastHit.point;
			hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
		}
		else {
			hitData = new HitData();
		}
		
		if (turret.unitData.typeSetting != "TeslaCoil") {
			turretData.barrel.transform.LookAt(target);
			turretData.barrel.transform.eulerAngles = turretData.barrel.transform.eulerAngles.Flatten(turretData.turret.transform.eulerAngles.y); //prevents barrel from turning sideways, probably not the most elegant way of doing this
		}
		
		// The countdown is reset to 0 when fire is released. A new press then fires on its first
		// frame, because 0 minus a positive frame time is below 0.
		if (primaryFire) {
			turretData.currentRof -= deltaTime;
			if (turretData.currentRof < 0) {
				turretData.currentRof = turretData.rof;
				turret.Fire(hitData);
			}
		}
		else {
			turretData.currentRof = 0;
		}
		
		// Exiting here leads, through Unit.ExitUnit, to this controller being destroyed.
		if (use) {
			turret.ExitUnit();
		}
	}
	
	public override void Destroy()
	{
		// Turns off the "Turrets" input map before the component is removed, so the player's input
		// no longer maps to turret actions.
		InputManager.SetManUnitMapping(playerInput, "Turrets", false);
		Destroy(this);
	}
}
