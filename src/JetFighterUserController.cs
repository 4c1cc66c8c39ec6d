/*
 * Turns player input into rigidbody flight for a jet. Each frame it reads axes and buttons,
 * smooths them into per-frame yaw and pitch steps, rotates the rigidbody with pitch clamped to ±30
 * degrees, and pushes it toward a target forward speed while damping sideways and vertical drift.
 * It also banks the visible body, toggles trails, matches engine pitch to speed, fires two weapons
 * on separate cooldowns at whatever the camera ray hits, and leaves the unit on request.
 * InitializeSpecific enables the "Planes" input mapping and Destroy disables it again.
 */
using UnityEngine;

public class JetFighterUserController : UnitInputController
{
	#region Variables
	private JetFighter jetFighter;
	private JetFighterData jetFighterData;
	private float deltaTime;

	private float maxSpeed = 55;
	public HitData hitData;
	private GameObject cameraObject;
	private Ray ray;
	private RaycastHit rayCastHit;
	private LayerMask layerMask;

	public float rotX, rotY;
	private float targetRotX, targetRotY;
	private float accMultiplier;

	public bool moveDownLocked = true;//When moving up, same input is locked on down. 
	#endregion

	//Unique functions
	#region Jetfighter Specific
	#endregion

	//Generic functions
	#region Functions
	public override void InitializeSpecific ()
	{
		jetFighter = gameObject.GetComponent<JetFighter>();
		jetFighterData = jetFighter.jetFighterData;
		hitData = new HitData ();
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;
		transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);

		// On a fresh start rotY begins at -6.5, which tilts the nose up, and vertical input stays
		// locked while it decays. Thrust also ramps up from zero. After a delayed initialization
		// the jet starts level with full thrust.
		if(!unit.initializedAfterDelay) {
			rotY = -6.5f;
			moveDownLocked = true;
			accMultiplier = 0f;
		}
		else {
			rotY = 0f;
			moveDownLocked = false;
			accMultiplier = 2f;
		}

		InputManager.SetManUnitMapping(playerInput,"Planes", true);
	}
	public override void Update (){
		if(Data.pause)
			return;

		base.Update();
		deltaTime = Time.deltaTime;

		horMoveAxis = playerInput.GetAxis ("Move Unit Horizontal");
		verMoveAxis = playerInput.GetAxis ("Move Unit Vertical");
		if(moveDownLocked)
			verMoveAxis = 0;

		// Joystick axes get a 0.25 dead zone, so a small stick drift counts as no input.
		if(playerInput.controllers.GetLastActiveController().type == Rewired.ControllerType.Joystick) {
			if(Mathf.Abs(horMoveAxis) <= 0.25f)
				horMoveAxis = 0;
			if(Mathf.Abs(verMoveAxis) <= 0.25f){
				verMoveAxis = 0;
			}
		}
		horMoveAxisAsBool = horMoveAxis != 0 ? true : false;
		verMoveAxisAsBool = verMoveAxis != 0 ? true : false;

		horViewAxis = playerInput.GetAxis ("View Unit Horizontal") * GameData.manSensitivity;
		verViewAxis = playerInput.GetAxis ("View Unit Vertical") * GameData.manSensitivity;
		if(lastUsedControllerType == Rewired.ControllerType.Joystick) {
			horViewAxis *= GameData.joystickMultiplier;
			verViewAxis *= GameData.joystickMultiplier;
		}

		up = playerInput.GetButton ("Move Unit Up");
		down = playerInput.GetButton ("Move Unit Down");
		primaryFire = playerInput.GetButton ("Fire Primary");
		secondaryFire = playerInput.GetButton ("Fire Secondary");
		use = playerInput.GetButtonDown ("Exit Unit");

		// The view axes are sent to the camera script of the man using the unit, so the camera
		// turns independently of the flight controls.
		unit.unitInUseData.man.manData.cameraScript.mouseSettings.xInput = horViewAxis;
		unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis;

		// Targets are only -1, 0 or 1, so the size of the input is ignored. The horizontal sign is
		// inverted: right input gives -1, and AngleAxis(-rotX) then turns right.
		if(verMoveAxisAsBool) {
			targetRotY = verMoveAxis < 0 ? -1 : 1;
		}
		else {
			targetRotY = 0;
		}
		if(horMoveAxisAsBool) {
			targetRotX = horMoveAxis < 0 ? 1 : -1;
		}
		else {
			targetRotX = 0;
		}
		// Lerping by 0.3 per frame makes the start value of -6.5 fall to within 0.01 of zero after
		// about 19 frames (6.5 × 0.7^19 ≈ 0.007), which releases moveDownLocked.
		rotX = Mathf.Lerp(rotX, targetRotX, 0.3f);
		rotY = Mathf.Lerp(rotY, targetRotY, 0.3f);
		if(Mathf.Abs(rotY) <= 0.01f) {
			if(moveDownLocked) {
				moveDownLocked = false;
			}
		}
		//GameObject
		Quaternion tempQuat = jetFighterData.rigidBody.rotation;
		// rotX and rotY are degrees added to the rigidbody rotation each frame, so the turn rate
		// depends on the frame rate.
		tempQuat *= Quaternion.AngleAxis(-rotX, Vector3.up);
		tempQuat *= Quaternion.AngleAxis(rotY, Vector3.right);
		Vector3 tempRot2 = tempQuat.eulerAngles;
		// Euler x comes back in 0–360, so it is wrapped to ±180 before clamping; for example, 350
		// becomes -10.
		if(tempRot2.x > 180)
			tempRot2.x -= 360;
		tempRot2.x = Mathf.Clamp(tempRot2.x , -30, 30);
		// With no vertical input, pitch shrinks by 1% per frame toward level.
		if(!verMoveAxisAsBool) {
			tempRot2.x *= 0.99f;
		}
		// Roll is always zero on the rigidbody; banking is shown only on the mesh below.
		tempRot2.z = 0;
		tempQuat.eulerAngles = tempRot2;

		//Meshobject
		Vector3 tempRot = jetFighterData.body.transform.localEulerAngles;
		// Banking reaches up to 55 degrees. Trails show once |55 × rotX| ≥ 15, that is once |rotX|
		// ≥ about 0.27.
		float temp = 55 * rotX;
		tempRot.z = Mathf.LerpAngle(tempRot.z, temp, 0.05f);

		bool trails = Mathf.Abs(temp) >= 15.0f;
		foreach(GameObject tr in jetFighterData.trails) {
			tr.SetEmissionInChildren(trails);
		}
		jetFighterData.body.transform.localRotation = Quaternion.Euler(tempRot);
		jetFighterData.rigidBody.MoveRotation(tempQuat);

		//Set accelartion with velocity
		float moveSpeed = maxSpeed;
		float tempMoveSpeed = moveSpeed;

		if (up) {
			// The target forward speed is 90 when boosting, 30 when braking and 55 otherwise.
			tempMoveSpeed+= 35;
		} else if (down) {
			tempMoveSpeed-= 25;
		}
		// The force is mass × the shortfall in local forward speed × accMultiplier. That
		// multiplier grows by 0.108 per frame to a cap of 2, so from zero it takes about 19
		// frames.
		Vector3 table = gameObject.transform.InverseTransformDirection(jetFighterData.rigidBody.velocity);
		float forceDif = tempMoveSpeed - table.z;
		accMultiplier = Mathf.Min(2,accMultiplier + 0.108f);
		Vector3 moveVector = Vector3.forward * (jetFighterData.rigidBody.mass * forceDif * accMultiplier);
		jetFighterData.rigidBody.AddRelativeForce(moveVector);

		// Local sideways and vertical speeds are each opposed by a force of 5 × mass × speed, so
		// the jet tends to fly along its nose.
		moveVector = Vector3.left * (table.x * jetFighterData.rigidBody.mass * 5);
		jetFighterData.rigidBody.AddRelativeForce(moveVector);
		moveVector = Vector3.down * (table.y * jetFighterData.rigidBody.mass * 5);
		jetFighterData.rigidBody.AddRelativeForce(moveVector);

		//Audio
		if(jetFighterData.engineSound.audioSource != null) {
			float pitch = jetFighterData.engineSound.audioSource.pitch;
			// Engine pitch tracks the speed ratio (90/55 ≈ 1.64 boosting, 30/55 ≈ 0.55 braking)
			// but moves at most 0.1 per frame.
			float pitchDif = tempMoveSpeed / maxSpeed;
			if(pitchDif > pitch) {
				pitch = Mathf.Min(pitchDif, pitch + 0.1f);
			}
			else {
				pitch = Mathf.Max(pitchDif, pitch - 0.1f);
			}
			jetFighterData.engineSound.audioSource.pitch = pitch;
		}
		//Fire
		if(primaryFire) {
			// The cooldown runs only while the button is held. Releasing sets it to 0, so the next
			// press fires on its first frame.
			jetFighterData.currentRof -= deltaTime;

			if(jetFighterData.currentRof < 0) {
				jetFighterData.currentRof = jetFighterData.rof;
				// This shot uses the hitData set by the raycast in the previous frame, because the
				// raycast runs below.
				jetFighter.Fire1(hitData);
			}
		}
		else {
			jetFighterData.currentRof = 0;
		}

		//Aim at target
		Vector3 tempPos = cameraObject.transform.position;
		ray = new Ray (tempPos, cameraObject.transform.forward);
		// The aim ray runs up to 1000 units along the camera's forward direction; a miss leaves an
		// empty HitData.
		if (Physics.Raycast (ray, out rayCastHit, 1000, (int)layerMask)) {
			hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
			hitData.result = true;
		} else {
			hitData = new HitData();
		}

		if(secondaryFire) {
			jetFighterData.currentRof2 -= deltaTime;

			if(jetFighterData.currentRof2 < 0) {
				jetFighterData.currentRof2 = jetFighterData.rof2;
				jetFighter.Fire2(hitData);
			}
		}
		else {
			jetFighterData.currentRof2 = 0;
		}



		//Exit
		if(use) {
			// Rigidbody constraints are cleared before the unit is left.
			jetFighterData.rigidBody.constraints = RigidbodyConstraints.None;
			jetFighter.ExitUnit();
		}
	}
	public override void Destroy() {
		// Disabling the mapping pairs with the enable in InitializeSpecific before the component
		// removes itself.
		InputManager.SetManUnitMapping(playerInput,"Planes", false);
		Destroy(this);
	}
	#endregion
}
