/*
 * Lets a player drive a tank through Rewired input each frame, unless the game is paused.
 * Horizontal view input turns the turret, and vertical view input goes to the camera of the man
 * inside. A ray from the camera sets the barrels' aim point and the hit data handed to Fire1 and
 * Fire2. The primary gun and, on MammothTank, the secondary launcher fire on held buttons with
 * countdown timers. The "Tanks" input mapping is enabled at setup and disabled again when the
 * controller is destroyed.
 */
using Rewired;
using UnityEngine;

public class TankUserController : UnitInputController {

	Tank tank;
	TankData tankData;

	float deltaTime;

	public HitData hitData;

	GameObject cameraObject;
	Vector3 currentAimAtPosition = Vector3.zero;
	Vector3 aimAtPosition = Vector3.zero;
	Ray ray;
	RaycastHit rayCastHit;

	LayerMask layerMask;

	public override void InitializeSpecific() {
		tank = gameObject.GetComponent<Tank>();
		tankData = tank.tankData;
		hitData = new HitData();
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;
        
        if(tank.unitData.typeSetting == "MammothTank")
        {
            currentAimAtPosition = tankData.launcher.transform.position + tankData.turret.transform.forward;
        }
		// Turned on here and turned off again in Destroy, so the two must stay paired.
		InputManager.SetManUnitMapping(playerInput, "Tanks", true);
	}

	public override void Update() {
        if (Data.pause) {
			return;
		}
		base.Update();
		
        deltaTime = Time.deltaTime;

		horMoveAxis = playerInput.GetAxis("Move Unit Horizontal");
		verMoveAxis = playerInput.GetAxis("Move Unit Vertical");

		horMoveAxisAsBool = playerInput.GetButton("Move Unit Horizontal");
		verMoveAxisAsBool = playerInput.GetButton("Move Unit Vertical");

		primaryFire = playerInput.GetButton("Fire Primary");
        secondaryFire = playerInput.GetButton("Fire Secondary");
        use = playerInput.GetButtonDown("Exit Unit");

        horViewAxis = playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity;
        verViewAxis = playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity;

        if (lastUsedControllerType == ControllerType.Joystick) {
            horViewAxis *= GameData.joystickMultiplier;
            verViewAxis *= GameData.joystickMultiplier;
        }

		tankData.turret.transform.Rotate(0f, horViewAxis, 0f);
		// Vertical view input is passed on to the camera, so the camera's pitch sets where the ray
		// below points.
		unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis;
		// currentBarrel is one-based, so it must be at least 1 to index muzzleFlashes.
		GameObject barrel = tankData.muzzleFlashes[tankData.currentBarrel - 1];
		Vector3 origin = cameraObject.transform.position;

		float cameraToDistance = (cameraObject.transform.position - barrel.transform.position).magnitude;

		// Moving the ray origin forward by the camera-to-muzzle distance skips geometry between
		// the camera and the tank, so the tank cannot aim at itself.
		origin = origin + cameraObject.transform.forward * cameraToDistance;

		ray = new Ray(origin, cameraObject.transform.forward);

		// With no hit, barrels aim at a point 1000 units ahead and hitData has no result.
		Vector3 aimAtPosition = ray.origin + ray.direction * 1000f;
		if (Physics.Raycast(ray, out rayCastHit, 1000f, layerMask)) {
			aimAtPosition = rayCastHit.point;
			hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
		}
		else {
			hitData = new HitData();
		}

        Vector3 euler = new Vector3();

        foreach (GameObject currentBarrel in tankData.barrels) {
			currentBarrel.transform.LookAt(aimAtPosition);
			// Barrels keep only their own pitch; yaw and roll come from the turret.
			euler = new Vector3(currentBarrel.transform.eulerAngles.x, tankData.turret.transform.eulerAngles.y, tankData.turret.transform.eulerAngles.z);
			currentBarrel.transform.eulerAngles = euler;
		}

		if (primaryFire) {
			tankData.currentRof -= deltaTime;
			// The check is strict, so after a release sets the timer to 0, the first frame the
			// button is held fires at once.
			if (tankData.currentRof < 0f) {
                tankData.currentRof = tankData.rof;
                tank.Fire1(hitData);
			}
		}
		else {
			tankData.currentRof = 0f;
        }

        if (tank.unitData.typeSetting == "MammothTank")
        {
            float xAngle = -45f;

            if (hitData.result)
            {
                Vector3 targetXZPosition = (hitData.position.SetY(0f) - tankData.launcher.transform.position.SetY(0f)).normalized;
                Vector3 targetYZPosition = (hitData.position - tankData.launcher.transform.position).normalized;

                float targetPositionAngle = Vector3.Angle(targetYZPosition, targetXZPosition);

                // Vector3.Angle is unsigned, so targets above or below both raise the launcher. A
                // hit 30 degrees off level gives -75 degrees about local x.
                xAngle -= targetPositionAngle;
            }

            Quaternion look2 = Quaternion.AngleAxis(xAngle, Vector3.right);
            tankData.launcher.transform.localRotation = Quaternion.Lerp(tankData.launcher.transform.localRotation, look2, tankData.aimSpeed * deltaTime);
        }

        if (tank.unitData.typeSetting == "MammothTank")
        {
            if (secondaryFire)
            {
                tankData.currentRof2 -= deltaTime;
                if (tankData.currentRof2 < 0f)
                {
                    tankData.currentRof2 = tankData.rof2;
                    tank.Fire2(hitData);
                }
            }
            else
            {
                // Releasing the secondary button resets its timer, so the next press fires on its
                // first frame.
                tankData.currentRof2 = 0f;
            }
        }

        if (use) {
            tank.ExitUnit();
        }
    }

	public override void Destroy() {
		InputManager.SetManUnitMapping(playerInput, "Tanks", false);
		Destroy(this);
		// The drive sound is stopped last, after the input mapping has been removed.
		tank.tankDriveData.sound.Destroy();
	}
}
