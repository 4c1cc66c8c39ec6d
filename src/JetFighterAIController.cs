/*
 * Flies an AI jet that moves forward at a fixed 55 units per second and steers through a small
 * state machine each frame. Update first locks onto a body part of the first monster and refreshes
 * targetData. LIFTOFF then climbs toward a point ahead at height 60. PATROL circles a stored
 * anchor while a cooldown runs down. ATTACK rolls the body and fires rockets until the target is
 * well behind. liftOffTarget doubles as the patrol anchor, and InitializeSpecific must run first
 * because it caches the fighter data that Update reads.
 */
using UnityEngine;
using System;

public class JetFighterAIController : UnitInputController
{
	#region Variables
	/// <summary>
	/// Only INACTIVE, LIFTOFF, PATROL and ATTACK have cases in Update; in the other states the jet
	/// just keeps flying forward.
	/// </summary>
	public enum State {INACTIVE,RESET_IDLE,LIFTOFF,PATROL,ATTACK,FLYTHROUGH};
	public State state = State.LIFTOFF;
	public Vector3 liftOffTarget = Vector3.zero;

	private JetFighter jetFighter;
	private JetFighterData jetFighterData;
	private Vector3 relativePos;
	private Quaternion lookRotation;
	private float deltaTime;

	private float maxSpeed = 55;
	public HitData hitData;
	private GameObject cameraObject;
	private Ray ray;
	private RaycastHit rayCastHit;
	private LayerMask layerMask;

	/// <summary>
	/// projectileAmount counts the rockets left in the current pass, and holdAttack counts the
	/// seconds PATROL waits before ATTACK may start; the source values refill both after each pass.
	/// </summary>
	private int projectileAmount = 6;
	private int sourceProjectileAmount = 6;
	private float holdAttack = 3;
	private float sourceHoldAttack = 3;

	public GameObject actualTarget;
	public TargetData targetData;
	#endregion

	#region Functions
	public override void InitializeSpecific ()
	{
		jetFighter = gameObject.GetComponent<JetFighter>();
		jetFighterData = jetFighter.jetFighterData;
		hitData = new HitData();
		cameraObject = CameraManager.activeCamera;
		layerMask = ProjectileManager.projectileLayerMask;

		// Zeroing both velocities and keeping only the yaw starts the jet level and at rest before
		// Update takes over.
		jetFighterData.rigidBody.velocity = Vector3.zero;
		jetFighterData.rigidBody.angularVelocity = Vector3.zero;
		Vector3 temp = gameObject.transform.localEulerAngles;
		gameObject.transform.localEulerAngles = new Vector3(0,temp.y,0);

		// The climb point is 100 units ahead at a fixed height of 60, so a jet at (10,0,0) facing
		// +z aims for (10,60,100).
		liftOffTarget = gameObject.transform.position +gameObject.transform.forward * 100;
		liftOffTarget.y = 60;
	}
	public override void Update ()
	{
		//Get right targetEnemy
		if(CharacterManager.monsters.Count > 0) {
			if(actualTarget == null) {
				// A target is picked only when none is held, so the jet keeps the same body part
				// until that reference becomes null.
				actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
			}
		}
		targetData = TargetManager.GetTargetData(gameObject, actualTarget);
		deltaTime = Time.deltaTime;
		float moveSpeed = maxSpeed;
		//Move @ speed * deltaTime interval
		gameObject.transform.position += gameObject.transform.forward * (moveSpeed * deltaTime);

		//Going somewhere, aimAtTarget
		switch(state) {
		case State.INACTIVE:
			break;
		case State.LIFTOFF:
			relativePos = liftOffTarget - gameObject.transform.position;
			relativePos.Normalize ();
			lookRotation = Quaternion.LookRotation (relativePos);
			// Slerping by 0.5 × deltaTime closes about half the remaining turn per second, so the
			// nose eases toward the climb point.
			gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, lookRotation, 0.5f * deltaTime);
			float yDif = Mathf.Abs(gameObject.transform.position.y - liftOffTarget.y);
			// Within 2 units of height 60 the climb ends, and the current position becomes the
			// point PATROL turns back toward.
			if(yDif <= 2) {
				state = State.PATROL;
				liftOffTarget = gameObject.transform.position;
			}
			break;
		case State.PATROL:
			//dampen angular tilt
			Vector3 tempVec = jetFighterData.body.transform.localRotation.eulerAngles;
			tempVec.z = tempVec.z * 0.9f;
			jetFighterData.body.transform.localRotation = Quaternion.Euler(tempVec);

			// Flattening the anchor to the jet's own height keeps patrol steering horizontal, so
			// the jet holds its altitude while it circles.
			tempVec = liftOffTarget;
			tempVec.y = gameObject.transform.position.y;
			relativePos = tempVec - gameObject.transform.position;
			relativePos.Normalize ();
			lookRotation = Quaternion.LookRotation (relativePos);
			gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, lookRotation, 0.8f * deltaTime);

			//Gets angle difference between transform.forward, origin to target current forward.
			tempVec = targetData.position.Flatten(gameObject.transform.position.y);//Update position.y to origin.y
			relativePos = tempVec - gameObject.transform.position;
			relativePos.Normalize ();//Normalize
			lookRotation = Quaternion.LookRotation (relativePos);//rotation towards target
			jetFighterData.currentAngle = Quaternion.Angle (lookRotation, gameObject.transform.rotation);//Angle difference between that rotation and current rotation

			// An attack starts only after holdAttack (3 s at first) drops below zero, and only
			// with the target within aimToFireAngle, within idleToAimRange and the unit active.
			if(holdAttack < 0) {
				if(jetFighterData.currentAngle <= jetFighterData.aimToFireAngle && targetData.distanceLeveled <= jetFighterData.idleToAimRange && jetFighter.unitActive) {
					state = State.ATTACK;
				}
			} else {
				holdAttack -= deltaTime;
			}
			break;
		case State.ATTACK:
			// In local space a positive z means the target is ahead of the nose and a negative z
			// means it is behind.
			Vector3 relativeZPos = gameObject.transform.InverseTransformPoint(targetData.position);
			// Once the target is 250 units behind, or no monster is left, the pass ends: patrol
			// resumes around the current position and the cooldown and rocket count are refilled.
			if(relativeZPos.z <= -250 || CharacterManager.monsters.Count == 0) {
				state = State.PATROL;
				holdAttack = sourceHoldAttack;
				liftOffTarget = gameObject.transform.position;
				projectileAmount = sourceProjectileAmount;
			}
			else if(projectileAmount > 0 && relativeZPos.z >= 50) {
				jetFighterData.body.transform.Rotate(0,0,125 * deltaTime);
				jetFighterData.currentRof2 -= deltaTime;
				if(jetFighterData.currentRof2 <= 0) {
					hitData = new HitData();
					// The pass indexes monsters[0] directly; with no monster left the pass has
					// ended above.
					hitData.gameObject = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
					jetFighter.Fire2(hitData);
					projectileAmount -= 1;
					// The cooldown restarts at rof2 after each rocket, so a pass fires at most six
					// rockets spaced by rof2.
					jetFighterData.currentRof2 = jetFighterData.rof2;
				}
			}
			//dampen angular tilt when flying away from target
			if(relativeZPos.z < 50) {
				Vector3 tiltVec = jetFighterData.body.transform.localRotation.eulerAngles;
				tiltVec.z = tiltVec.z * 0.9f;
				jetFighterData.body.transform.localRotation = Quaternion.Euler(tiltVec);
			}
			break;
		}
	}
	#endregion
}
