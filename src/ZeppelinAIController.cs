/*
 * Drives an AI zeppelin that hovers and attacks the first monster. InitializeSpecific turns off
 * gravity and rotation on the rigidbody and picks a hover height from the ground below, clamped to
 * 75–85. Each Update refreshes the target. In IDLE the zeppelin climbs or sinks to the hover
 * height and then bobs, switching to AIM within idleToAimRange. AIM circles the target, turns the
 * body broadside and the turret at it, and fires on a per-barrel cooldown. Rotor speeds and their
 * sound pitch follow the extra thrust set while climbing, and an inactive unit is forced into
 * IDLE.
 */
using UnityEngine;
using System;

public class ZeppelinAIController : UnitInputController
{
	#region Variables
	/// <summary>
	/// RESET_IDLE clears the arrival flag so the zeppelin returns to its hover height; INACTIVE
	/// does nothing.
	/// </summary>
	private enum State {INACTIVE,RESET_IDLE,IDLE,AIM}
	private State state = State.IDLE;

	private Zeppelin zeppelin;
	private ZeppelinData zeppelinData;
	private float deltaTime;
	
	public HitData hitData;
	private GameObject cameraObject;
	private Ray ray;
	private RaycastHit rayCastHit;
	private LayerMask layerMask;
	
	/// <summary>
	/// The turret slerp rate is doubled by this multiplier.
	/// </summary>
	private float aimMultiplier = 2;
	public Vector3 offsetPosition = Vector3.zero;
	
	public GameObject actualTarget;
	public TargetData targetData;
	public bool idleArrived = false;
	private float lerpFactor;
	private float baseRotorSpeed;
	public float timer;
	private float currentLeftRotorSpeed;
	private float currentRightRotorSpeed;
	private float addLeftRotorSpeed;
	private float addRightRotorSpeed;
	#endregion


	#region Functions
	public override void InitializeSpecific ()
	{
		zeppelin = gameObject.GetComponent<Zeppelin>();
		zeppelinData = zeppelin.zeppelinData;
		hitData = new HitData();
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;
		baseRotorSpeed = 6;
		
		// With gravity off and rotation frozen, the zeppelin moves and turns only through this
		// script.
		zeppelinData.rigidBody.useGravity = false;
		zeppelinData.rigidBody.freezeRotation = true;
		zeppelinData.rigidBody.velocity = Vector3.zero;
		zeppelinData.rigidBody.angularVelocity = Vector3.zero;
		Vector3 temp = zeppelinData.body.transform.localEulerAngles;
		zeppelinData.body.transform.localEulerAngles = new Vector3(0,temp.y,0);
		
		float height = 90f;
		// The integer overload returns 0 to 5, so the height above ground is 90 to 95.
		height += UnityEngine.Random.Range(0,6);
		
		ray = new Ray (gameObject.transform.position, Vector3.down);
		if (Physics.Raycast (ray, out rayCastHit, 1000, (int)layerMask)) {
			offsetPosition = rayCastHit.point + new Vector3(0,height,0);
		} else {
			// With no ground below, height is used as an absolute y.
			offsetPosition = new Vector3(gameObject.transform.position.x, height,gameObject.transform.position.z);
		}

		// For example, ground at y=10 with a height of 93 gives 103, which clamps to 85; any
		// result ends between 75 and 85.
		offsetPosition.y = Mathf.Max (75,Mathf.Min (85, offsetPosition.y));
	}
	public override void Update ()
	{
		if(Data.pause)
			return;
		//Get right targetEnemy
		if(CharacterManager.monsters.Count > 0) {
			if(actualTarget == null) {
				actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
			}
		}
		targetData = TargetManager.GetTargetData(gameObject, actualTarget);


		deltaTime = Time.deltaTime;
		// timer drives the idle bob as a cosine at 2.5 radians per second.
		timer += deltaTime * 2.5f;

		//Rotor speed 
		baseRotorSpeed = Mathf.Abs(baseRotorSpeed);
		addLeftRotorSpeed = 0;
		addRightRotorSpeed = 0;
		// The engines' x angle eases back to 0 by 10% per frame unless IDLE overrides it; it is
		// written back after the switch.
		Vector3 temp = zeppelinData.engines.transform.localEulerAngles;
		temp.x = Mathf.LerpAngle(temp.x, 0, 0.1f);

		if(state == State.IDLE && idleArrived == false) {
			// Adding Min(1, lerpFactor + dt) roughly doubles lerpFactor each frame. At dt=0.016 it
			// goes 0.016, 0.048, 0.112, 0.24, 0.496, past 1, so the engines tilt to -90 within a
			// few frames.
			lerpFactor += Mathf.Min(1, lerpFactor + deltaTime);
		} else {
			lerpFactor = 0;
		}

		// A forced IDLE cannot switch to AIM, because that check also needs unitActive.
		if(!zeppelin.unitActive)
			state = State.IDLE;

		switch(state) {
		case State.INACTIVE:
			break;
		case State.RESET_IDLE:
			idleArrived = false;
			state = State.IDLE;
			break;
		case State.IDLE:
			Vector3 tempPos = gameObject.transform.position;
			if(idleArrived == false) {
				Vector3 tempVec = new Vector3(0, zeppelinData.moveSpeed * 0.7f,0)*deltaTime;
				// Arrival is declared within one step of 0.7 × moveSpeed × dt, so the zeppelin
				// never overshoots the hover height.
				if(Mathf.Abs(tempPos.y - offsetPosition.y) <= tempVec.magnitude) {
					idleArrived = true;
				}
				else if(tempPos.y < offsetPosition.y) {
					gameObject.transform.position += tempVec;
				}
				else {
					gameObject.transform.position -= tempVec;
				}
				temp.x = Mathf.LerpAngle(temp.x, -90, lerpFactor);
				// Both additions were zeroed above, so each becomes 10 on every climbing frame.
				addLeftRotorSpeed = addRightRotorSpeed += 10;
			} else {
				// Once arrived, the zeppelin moves up and down by up to 0.03 per frame and rocks
				// by up to 0.1 degree.
				float bob = Mathf.Cos (timer);
				gameObject.transform.position += new Vector3 (0, 1, 0) * (bob * 0.03f);
				bob *= -0.1f;
				gameObject.transform.Rotate (bob, 0, bob);
				if (targetData.distanceLeveled <= zeppelinData.idleToAimRange && zeppelin.unitActive) {
					state = State.AIM;
				}
			}

			break;
		case State.AIM:

			if(targetData.distanceLeveled > zeppelinData.idleToAimRange) {
				state = State.IDLE;
			} else {
				// The zeppelin orbits the target about the world up axis at rotateSpeed degrees
				// per second.
				gameObject.transform.RotateAround(targetData.position, new Vector3(0,1,0), zeppelinData.rotateSpeed * deltaTime);
				
				
				
				Vector3 targetPosition = targetData.position.Flatten (zeppelinData.body.transform.position.y);
				Vector3 targetDir = (targetPosition - zeppelinData.body.transform.position).normalized;
				Quaternion targetRotation = Quaternion.LookRotation (targetDir);
				Quaternion targetRotationTurret = targetRotation;
				
				// The body yaws 90 degrees off the target line so it stays broadside, while the
				// turret faces the target directly.
				targetRotation.eulerAngles += new Vector3 (0, 90, 0);
				Quaternion tempQuatBody = Quaternion.Slerp (zeppelinData.rigidBody.rotation, targetRotation, zeppelinData.rotateSpeed * deltaTime);
				zeppelinData.rigidBody.rotation = tempQuatBody;
				tempQuatBody = Quaternion.Slerp (zeppelinData.turret.transform.rotation, targetRotationTurret, zeppelinData.aimSpeed * aimMultiplier * deltaTime);
				zeppelinData.turret.transform.rotation = tempQuatBody;
				zeppelinData.launcher.transform.rotation = zeppelinData.turret.transform.rotation;
				// The launcher copies the turret's rotation and is then pitched 45 degrees.
				zeppelinData.launcher.transform.Rotate (45, 0, 0);
				
				zeppelinData.currentAngle = Quaternion.Angle (targetRotationTurret, zeppelinData.turret.transform.rotation);
				if (zeppelinData.currentAngle <= zeppelinData.aimToFireAngle) {
					zeppelinData.currentRof -= deltaTime;
					if (zeppelinData.currentRof <= 0) {
						// When currentBarrel is 1 the next delay is a tenth of rof; otherwise it
						// is the full rof.
						if (zeppelinData.currentBarrel == 1) {
							zeppelinData.currentRof = zeppelinData.rof * 0.1f;
						} else {
							zeppelinData.currentRof = zeppelinData.rof;
						}
						hitData = new HitData();
						hitData.gameObject = targetData.gameObject;
						hitData.position = hitData.gameObject.transform.position;

						zeppelin.Fire1 (hitData);
					}
					
				} else {
					// Losing aim resets the cooldown, so the first shot after realigning waits a
					// full rof.
					zeppelinData.currentRof = zeppelinData.rof;
				}
			}
			break;
		}
		zeppelinData.engines.transform.localEulerAngles = temp;
		

		currentLeftRotorSpeed = Mathf.Lerp(currentLeftRotorSpeed, addLeftRotorSpeed, 0.1f);
		currentRightRotorSpeed = Mathf.Lerp(currentRightRotorSpeed, addRightRotorSpeed, 0.1f);
		zeppelinData.leftRotorSpeed = (baseRotorSpeed + currentLeftRotorSpeed);
		// Pitch is 1 + (speed − 6)/6, clamped to 0.4–1.4. The base speed of 6 gives 1.0, and
		// climbing adds up to 10, giving 16, which clamps to 1.4.
		float pitchTemp = (-6 + zeppelinData.leftRotorSpeed)/6;
		if(zeppelinData.leftRotorSound.audioSource != null){
			zeppelinData.leftRotorSound.audioSource.pitch = Mathf.Min(1.4f, Mathf.Max(0.4f,1 + 1 * pitchTemp));
		}
		zeppelinData.rightRotorSpeed = (baseRotorSpeed + currentRightRotorSpeed);
		pitchTemp = (-6 + zeppelinData.rightRotorSpeed)/6;
		if(zeppelinData.rightRotorSound.audioSource != null) {
			zeppelinData.rightRotorSound.audioSource.pitch = Mathf.Min(1.4f, Mathf.Max(0.4f,1 + 1 * pitchTemp));
		}
	}
	#endregion
}
