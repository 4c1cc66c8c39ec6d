/*
 * Drives an unmanned turret as a small state machine. Each frame it targets a body part of the
 * first monster, measures it through TargetManager, and moves between IDLE and AIM by leveled
 * distance. In AIM it turns the turret in yaw and the barrel in pitch toward the target. It fires
 * through Turret.Fire once the remaining angle is small enough, the rate-of-fire countdown has run
 * out and no building blocks the barrel. INACTIVE does nothing.
 */
using UnityEngine;
using Rewired;

public class TurretAIController : UnitInputController
{
	public enum State
	{
		INACTIVE,
		IDLE,
		AIM,
		FIRE
	}
	
	Turret turret;
	TurretData turretData;
	
	float deltaTime;
	
	public HitData hitData;
	
	GameObject cameraObject;
	Ray ray;
	RaycastHit rayCastHit;
	LayerMask layerMask;
	
	public State state = State.IDLE;
	public GameObject actualTarget;
	public TargetData targetData;
	
	float aimMultiplier = 2.0f;
	
	public override void InitializeSpecific()
	{
		turret = gameObject.GetComponent<Turret>();
		turretData = turret.turretData;
		
		hitData = new HitData();
		
		cameraObject = CameraManager.activeCamera;
		ray = new Ray();
		rayCastHit = new RaycastHit();
		
		layerMask = ProjectileManager.projectileLayerMask;
	}
	
	public override void Update()
	{
		// A target is picked only while none is held, and always from the first monster in the
		// list.
		if (CharacterManager.monsters.Count > 0 && actualTarget == null) {
			actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
		}
		
		targetData = TargetManager.GetTargetData(gameObject, actualTarget);
		
		deltaTime = Time.deltaTime;
		
		switch (state)
		{
		case State.INACTIVE:
			break;
		case State.IDLE:
			// The turret starts aiming when the horizontal distance is within idleToAimRange.
			if (targetData.distanceLeveled <= turretData.idleToAimRange) {
				state = State.AIM;
			}
			break;
		case State.AIM:
			if (targetData.distanceLeveled > turretData.idleToAimRange) {
				state = State.IDLE;
				break;
			}
			bool lookingAtBuilding = false;
			#region calculate direction and rotation parameters yada yada
			if (turret.unitData.typeSetting != "TeslaCoil") {
				// The target is moved to the turret's own height, so the turret turns only around
				// its vertical axis.
				Vector3 leveledTargetPosition = targetData.position.Flatten(turretData.turret.transform.position.y);
                Vector3 directionTurret = Vector3.Normalize(leveledTargetPosition - turretData.turret.transform.position);
                Quaternion rotationTurret = Quaternion.LookRotation(directionTurret);
                // Each frame the turret turns by a fraction of the remaining rotation, slowing as
                // it nears the target. For example, aimSpeed 3 at 60 frames per second covers
                // about 5% of the remaining rotation per frame.
                turretData.turret.transform.rotation = Quaternion.Slerp(turretData.turret.transform.rotation, rotationTurret, turretData.aimSpeed * deltaTime);
                turretData.currentAngle = Quaternion.Angle(rotationTurret, turretData.turret.transform.rotation); //use this to determine firing when close to dead-on

                // The barrel aims at the real 3D target twice as fast as the turret. Its yaw is
                // then copied from the turret, so only its pitch differs.
                rotationTurret = Quaternion.LookRotation(targetData.position - turretData.barrel.transform.position);
                turretData.barrel.transform.rotation = Quaternion.Slerp(turretData.barrel.transform.rotation, rotationTurret, turretData.aimSpeed * aimMultiplier * deltaTime);

                Vector3 eulerAngles = turretData.barrel.transform.eulerAngles;
                eulerAngles.y = turretData.turret.transform.eulerAngles.y; //prevents barrel from turning sideways, probably not the most elegant way of doing this
                turretData.barrel.transform.eulerAngles = eulerAngles;
                
                // The barrel ray reaches as far as the engage range, and only the first collider
                // hit counts. If that collider is on layer 13, firing is held back while the
                // countdown keeps running, so the turret fires as soon as the line clears.
                if (unit.checkForBuildings) {
	                ray = new Ray(turretData.barrel.transform.position, turretData.barrel.transform.forward);
	                if (Physics.Raycast(ray, out rayCastHit, turretData.idleToAimRange, layerMask)) {
	                	lookingAtBuilding = rayCastHit.collider.gameObject.layer == 13; //Don't allow shooting buildings in the way
	                }
                }
            }
            #endregion
            
            // A TeslaCoil skips the angle check and never runs the building check.
            if (turretData.currentAngle <= turretData.aimToFireAngle || turret.unitData.typeSetting == "TeslaCoil") {
	            turretData.currentRof -= deltaTime;
            	if (turretData.currentRof <= 0 && !lookingAtBuilding) {
            		// currentBarrel is checked before Fire advances it. When it is 1, the next
            		// wait is only a tenth of rof, so rof 2 gives 0.2 seconds instead of 2.
            		if (turret.unitData.typeSetting == "MissileTurret" && turretData.currentBarrel == 1) {
            			turretData.currentRof = turretData.rof * 0.1f; //makes the missile turret look for a target on the same side that just fired
            		}
            		else {
            			turretData.currentRof = turretData.rof;
            		}
        		    // The same HitData is reused for every shot and cleared first. Only a
        		    // TeslaCoil gets a hit result and position, which Turret.Fire uses for its
        		    // direction.
        		    hitData.Reset();
            		if (turret.unitData.typeSetting == "TeslaCoil") {
            			hitData.result = true;
            			hitData.position = targetData.gameObject.transform.position;
            		}
            		hitData.gameObject = targetData.gameObject;
		            turret.Fire(hitData);
            	}
            }
            else {
	            // While the turret is off target the countdown stays at 0, so the first frame back
	            // within aimToFireAngle fires at once.
	            turretData.currentRof = 0;
            }
			break;
		}
	}
	
}
