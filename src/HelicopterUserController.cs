using UnityEngine;
using Rewired;

/// <summary>
/// Reads player input each frame and flies the helicopter by its rigidbody, as the zeppelin is
/// flown: yaw by MoveRotation, climb, sink and drive by forces, plus a per-axis drag. The gun
/// (and the HeavyHelicopter's launcher) aims where the camera looks.
/// </summary>
public class HelicopterUserController : UnitInputController
{
	private Vector3 accelerationMultiplier = new Vector3(1.4f, 1.4f, 1.4f);
	private Vector3 dragMultiplier = new Vector3(0.95f, 0.95f, 0.9f);
	private float maxPitchAngle = 10f;
	private float maxRollAngle = 10f;

	private Helicopter helicopter;
	private HelicopterData helicopterData;
	private float deltaTime;
	public HitData hitData;
	private GameObject cameraObject;
	private Ray ray;
	private RaycastHit rayCastHit;
	private LayerMask layerMask;

	public override void InitializeSpecific()
	{
		helicopter = gameObject.GetComponent<Helicopter>();
		helicopterData = helicopter.helicopterData;
		hitData = new HitData();
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;

		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

		// Gravity stays off while piloted, so height holds through the vertical force and the y drag.
		helicopterData.rigidBody.useGravity = false;
		helicopterData.rigidBody.freezeRotation = true;
		helicopterData.rotorSpeed = 12;

		InputManager.SetManUnitMapping(playerInput, "Helicopters", true);
	}

	public override void Update()
	{
		if (Data.pause)
			return;
		base.Update();

		deltaTime = Time.deltaTime;

		horMoveAxis = playerInput.GetAxis("Move Unit Horizontal");
		verMoveAxis = playerInput.GetAxis("Move Unit Vertical");
		horMoveAxisAsBool = horMoveAxis != 0f;
		horViewAxis = playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity;
		verViewAxis = playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity;

		if (lastUsedControllerType == ControllerType.Joystick)
		{
			horViewAxis *= GameData.joystickMultiplier;
			verViewAxis *= GameData.joystickMultiplier;
		}

		up = playerInput.GetButton("Move Unit Up");
		down = playerInput.GetButton("Move Unit Down");
		primaryFire = playerInput.GetButton("Fire Primary");
		secondaryFire = playerInput.GetButton("Fire Secondary");
		use = playerInput.GetButtonDown("Exit Unit");

		unit.unitInUseData.man.manData.cameraScript.mouseSettings.xInput = horViewAxis;
		unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis;
		Vector3 localVelocity = gameObject.transform.InverseTransformDirection(helicopterData.rigidBody.velocity);

		// Rotation
		float relativeVelocity;
		Vector3 z;
		Vector3 euler = gameObject.transform.localEulerAngles;
		euler += new Vector3(0f, horMoveAxis * helicopterData.rotateSpeed, 0f);
		helicopterData.rigidBody.MoveRotation(Quaternion.Euler(euler));

		// Rotor: 12 at rest as the AI sets it, faster while climbing or driving.
		float rotorSpeed = 12f;

		// Vertical: the force scales with the gap to moveSpeed, so it fades as the climb rate nears it.
		if (up)
		{
			relativeVelocity = helicopterData.moveSpeed - localVelocity.y;
			z = Vector3.up * (helicopterData.rigidBody.mass * relativeVelocity * accelerationMultiplier.y);
			helicopterData.rigidBody.AddRelativeForce(z);
			rotorSpeed += 6f;
		}
		if (down)
		{
			relativeVelocity = -helicopterData.moveSpeed - localVelocity.y;
			z = Vector3.up * (helicopterData.rigidBody.mass * relativeVelocity * accelerationMultiplier.y);
			helicopterData.rigidBody.AddRelativeForce(z);
		}

		if (verMoveAxis > 0)
		{
			relativeVelocity = helicopterData.moveSpeed - localVelocity.z;
			z = Vector3.forward * (verMoveAxis * helicopterData.rigidBody.mass * relativeVelocity * accelerationMultiplier.z);
			helicopterData.rigidBody.AddRelativeForce(z);
			rotorSpeed += 6f;
		}
		else if (verMoveAxis < 0)
		{
			relativeVelocity = -helicopterData.moveSpeed - localVelocity.z;
			z = Vector3.back * (verMoveAxis * helicopterData.rigidBody.mass * relativeVelocity * accelerationMultiplier.z);
			helicopterData.rigidBody.AddRelativeForce(z);
			rotorSpeed += 6f;
		}

		helicopterData.rotorSpeed = Mathf.Lerp(helicopterData.rotorSpeed, rotorSpeed, 0.1f);

		// Pitch 1 at speed 12, 1.5 at 24.
		if (helicopterData.rotorSound.audioSource != null)
		{
			helicopterData.rotorSound.audioSource.pitch = helicopterData.rotorSpeed / 16f + 0.25f;
		}

		// xDrag
		z = Vector3.left * (localVelocity.x * dragMultiplier.x * helicopterData.rigidBody.mass);
		helicopterData.rigidBody.AddRelativeForce(z);

		// yDrag
		z = Vector3.down * (localVelocity.y * dragMultiplier.y * helicopterData.rigidBody.mass);
		helicopterData.rigidBody.AddRelativeForce(z);

		// zDrag
		z = Vector3.back * (localVelocity.z * dragMultiplier.z * helicopterData.rigidBody.mass);
		helicopterData.rigidBody.AddRelativeForce(z);

		// Tilt: the body leans into turns and noses down with forward speed (moveSpeed must not be 0).
		float targetAngleZ = -1f * Mathf.RoundToInt(horMoveAxis) * localVelocity.magnitude / helicopterData.moveSpeed;
		float targetAngleX = Mathf.Clamp(localVelocity.z / helicopterData.moveSpeed, -1f, 1f);

		Vector3 angle = helicopterData.body.transform.localEulerAngles;
		float lerpAngleX = Mathf.LerpAngle(angle.x, maxPitchAngle * targetAngleX, 3f * deltaTime);
		float lerpAngleZ = Mathf.LerpAngle(angle.z, maxRollAngle * targetAngleZ, 3f * deltaTime);
		helicopterData.body.transform.localEulerAngles = new Vector3(lerpAngleX, angle.y, lerpAngleZ);

		// Gun: the ray starts ahead of the camera by its distance to the muzzle plus 3, so geometry
		// between camera and helicopter is skipped; with no hit it aims 1000 units out.
		GameObject muzzle = helicopterData.muzzleFlashes[helicopterData.currentBarrel - 1];
		Vector3 rayOrigin = cameraObject.transform.position;
		float distanceToTarget = (cameraObject.transform.position - muzzle.transform.position).magnitude;
		rayOrigin += cameraObject.transform.forward * (distanceToTarget + 3f);
		ray = new Ray(rayOrigin, cameraObject.transform.forward);

		Vector3 aimAtPosition = ray.origin + ray.direction * 1000f;

		if (Physics.Raycast(ray, out rayCastHit, 1000f, layerMask))
		{
			aimAtPosition = rayCastHit.point;
			hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
		}
		else
			hitData = new HitData();

		Quaternion beginRotation = helicopterData.gun.transform.rotation;
		helicopterData.gun.transform.LookAt(aimAtPosition);
		helicopterData.gun.transform.rotation = Quaternion.Lerp(beginRotation, helicopterData.gun.transform.rotation, helicopterData.aimSpeed * deltaTime);

		bool rockets = helicopter.unitData.typeSetting == "HeavyHelicopter";
		if (rockets)
		{
			helicopterData.launcher.transform.rotation = helicopterData.gun.transform.rotation;
		}

		// Fire
		if (primaryFire)
		{
			helicopterData.currentRof -= deltaTime;

			if (helicopterData.currentRof < 0)
			{
				helicopterData.currentRof = helicopterData.rof;
				helicopter.Fire1(hitData);
			}
		}
		else
			helicopterData.currentRof = 0f;

		// Rockets only on the HeavyHelicopter, as the AI fires them.
		if (secondaryFire && rockets)
		{
			helicopterData.currentRof2 -= deltaTime;

			if (helicopterData.currentRof2 < 0)
			{
				helicopterData.currentRof2 = helicopterData.rof2;
				helicopter.Fire2(hitData);
			}
		}
		else
			helicopterData.currentRof2 = 0f;

		// Exit: the AI controller takes over and hovers it.
		if (use)
		{
			helicopter.ExitUnit();
		}
	}

	public override void Destroy()
	{
		InputManager.SetManUnitMapping(playerInput, "Helicopters", false);
		// Unity defers the component's removal to the end of the frame, so the resets below still
		// run.
		Destroy(this);

		helicopterData.rigidBody.velocity = Vector3.zero;
		helicopterData.rigidBody.angularVelocity = Vector3.zero;
		Vector3 euler = helicopterData.body.transform.localEulerAngles;
		helicopterData.body.transform.localEulerAngles = new Vector3(0f, euler.y, 0f);
	}
}
