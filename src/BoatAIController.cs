/*
 * Steers and fires a boat at the first monster with a per-frame state machine. Update picks a
 * target when none is held, asks TargetManager for its data, and switches between IDLE and AIM by
 * leveled distance against idleToAimRange. In AIM it turns the hull, and for "HeavyBoat" the
 * turret, toward the target, calls Boat.Fire1 when the remaining angle is within aimToFireAngle,
 * and calls Boat.Fire2 on the heavy boat's own timer. It shares the BoatData and BoatSailData
 * objects of the Boat, so the cooldown timers live there.
 */
using UnityEngine;

public class BoatAIController : UnitInputController
{
    enum State { INACTIVE, IDLE, AIM, FIRE }
    private State state = State.IDLE;
    
    private Boat boat;
    private BoatData boatData;
    private BoatSailData boatSailData;

    private float deltaTime;
    /// <summary>
    /// Divides the hull turn speed and multiplies the barrel aim speed: with 2, the hull slerps at
    /// half turnGain and the barrel at twice aimSpeed.
    /// </summary>
    private float aimMultiplier = 2;

    public HitData hitData;

    private GameObject cameraObject;
    private Ray ray;
    private RaycastHit rayCastHit;
    private LayerMask layerMask;

    public GameObject actualTarget;
    public TargetData targetData;
    
    public override void InitializeSpecific()
    {
        boat = gameObject.GetComponent<Boat>();
        boatData = boat.boatData;
        boatSailData = boat.boatSailData;

        hitData = new HitData();
        cameraObject = CameraManager.activeCamera;
        layerMask = ProjectileManager.projectileLayerMask;
    }

    public override void Update()
    {
        // Picks a body part of the first monster only when no target is held; the target is kept
        // until it becomes null.
        if(CharacterManager.monsters.Count > 0 && actualTarget == null)
        {
            actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
        }

        targetData = TargetManager.GetTargetData(gameObject, actualTarget);

        deltaTime = Time.deltaTime;

        switch (state)
        {
            case State.INACTIVE: break;

            case State.IDLE:
                // Leveled distance ignores height difference; a distance equal to the range counts
                // as in range.
                if(targetData.distanceLeveled <= boatData.idleToAimRange)
                {
                    state = State.AIM;
                }
                break;

            case State.AIM:
                if (targetData.distanceLeveled > boatData.idleToAimRange)
                {
                    state = State.IDLE;
                }
                else
                {
                    // points body to target
                    var targetBodyXZ = targetData.position.Flatten(boatData.body.transform.position.y);
                    var directionBodyXZ = Vector3.Normalize(targetBodyXZ - boatData.body.transform.position);
                    var lookRotationBodyXZ = Quaternion.LookRotation(directionBodyXZ);

                    if (boat.unitData.typeSetting == "HeavyBoat")
                    {
                        // rotates the 90 degrees because that's the model
                        lookRotationBodyXZ.eulerAngles += new Vector3(0, 90, 0);
                    }

                    // points body to target (needed for heavy boats too)
                    var rotateBody = Quaternion.Slerp(boatData.rigidBody.rotation, lookRotationBodyXZ, boatSailData.turnGain * deltaTime / aimMultiplier);
                    // Slerp factor turnGain × deltaTime / 2, e.g. turnGain 2 at 60 fps closes
                    // about 1.7% of the remaining angle per frame, so turning slows as it nears
                    // the target.
                    boatData.rigidBody.rotation = rotateBody;

                    // points turret to target
                    if (boat.unitData.typeSetting == "HeavyBoat")
                    {
                        var targetTurretXZ = targetData.position.Flatten(boatData.turret.transform.position.y);
                        var directionTurretXZ = Vector3.Normalize(targetTurretXZ - boatData.turret.transform.position);
                        var lookRotationTurretXZ = Quaternion.LookRotation(directionTurretXZ);
                        boatData.turret.transform.rotation = Quaternion.Slerp(boatData.turret.transform.rotation, lookRotationTurretXZ, boatData.aimSpeed * deltaTime);

                        // For heavy boats the fire check measures the turret's remaining angle,
                        // since the turret does the aiming.
                        boatData.currentAngle = Quaternion.Angle(lookRotationTurretXZ, boatData.turret.transform.rotation);
                    }
                    else
                    {
                        // Other boats aim with the whole hull, so the remaining angle is between
                        // the hull and the target direction.
                        boatData.currentAngle = Quaternion.Angle(lookRotationBodyXZ, boatData.rigidBody.rotation);
                    }

                    // point barrel to target
                    var lookRotationBarrel = Quaternion.LookRotation(targetData.position - boatData.barrel.transform.position);
                    boatData.barrel.transform.rotation = Quaternion.Slerp(boatData.barrel.transform.rotation, lookRotationBarrel, (boatData.aimSpeed * aimMultiplier) * deltaTime); // Not 100% Necessary, Smooths out the missile entrance

                    // After the barrel slerps toward the target, its yaw is overwritten with the
                    // turret's or body's yaw, so only pitch and roll come from that look rotation.
                    var ypos = boatData.barrel.transform.eulerAngles;

                    if (boat.unitData.typeSetting == "HeavyBoat")
                    {
                        ypos.y = boatData.turret.transform.eulerAngles.y;
                    }
                    else
                    {
                        ypos.y = boatData.body.transform.eulerAngles.y;
                    }

                    boatData.barrel.transform.eulerAngles = ypos;

                    if (boatData.currentAngle <= boatData.aimToFireAngle)
                    {
                        boatData.currentRof -= deltaTime;

                        if (boatData.currentRof <= 0)
                        {
                            boatData.currentRof = boatData.rof;

                            // A new HitData per shot, so earlier projectiles keep their own target
                            // and position.
                            hitData = new HitData();
                            hitData.gameObject = targetData.gameObject;
                            hitData.position = targetData.gameObject.transform.position;

                            boat.Fire1(hitData);
                        }
                    }
                    else
                    {
                        // Leaving the firing cone zeroes the timer, so the boat fires on the first
                        // frame it is back within aimToFireAngle.
                        boatData.currentRof = 0;
                    }

                    // Fire heavy machine gun
                    if (boat.unitData.typeSetting == "HeavyBoat")
                    {
                        // The secondary weapon counts down whenever the heavy boat is in AIM,
                        // regardless of aim angle.
                        boatData.currentRof2 -= deltaTime;

                        if (boatData.currentRof2 <= 0)
                        {
                            boatData.currentRof2 = boatData.rof2;

                            hitData = new HitData();
                            hitData.gameObject = targetData.gameObject;
                            hitData.position = targetData.gameObject.transform.position;

                            boat.Fire2(hitData);
                        }
                    }
                }
            break;
        }
    }
}
