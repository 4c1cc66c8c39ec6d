/*
 * Flies a helicopter with a two-stage state machine. IDLE climbs or descends to a hover height
 * worked out at initialization and then bobs. AIM orbits the target, turns the body and gun toward
 * it, and fires on countdowns once aligned. Update retargets the first monster when no target is
 * set and zeroes rigidbody velocity, so only the transform writes here move the helicopter.
 */
using Rewired;
using UnityEngine;

public class HelicopterAIController : UnitInputController
{
private State state = State.IDLE;
private Helicopter helicopter;
private HelicopterData helicopterData;
private float deltaTime;
public HitData hitData;
private GameObject cameraObject;
private Ray ray;
private RaycastHit rayCastHit;
private LayerMask layerMask;

private float aimMultiplier = 2; //Because helis are huge
public GameObject actualTarget;
public TargetData targetData;
public bool idleArrived;
public float timer;

public Vector3 offsetPosition = Vector3.zero;

/// <summary>
/// RESET_IDLE clears idleArrived so the move to hover height restarts. INACTIVE does nothing.
/// </summary>
private enum State {
    INACTIVE,
    RESET_IDLE,
    IDLE,
    AIM
}

public override void InitializeSpecific()
{
    helicopter = gameObject.GetComponent<Helicopter>();
    helicopterData = helicopter.helicopterData;
    hitData = new HitData();
    cameraObject = CameraManager.activeCamera;
    layerMask = ProjectileManager.projectileLayerMask;

    // Velocities are zeroed, pitch and roll are cleared, gravity is turned off and rotation is
    // frozen, so the transform writes in Update drive all motion.
    helicopterData.rigidBody.velocity = Vector3.zero;
    helicopterData.rigidBody.angularVelocity = Vector3.zero;

    Vector3 currentEuler = helicopterData.body.transform.localEulerAngles;
    helicopterData.body.transform.localEulerAngles = new Vector3(0, currentEuler.y, 0);

    helicopterData.rotorSpeed = 12;

    helicopterData.rigidBody.useGravity = false;
    helicopterData.rigidBody.freezeRotation = true;

    float floatAbove = helicopter.unitData.typeSetting == "Helicopter" ? 25f : 35f;
    ray   = new Ray(gameObject.transform.position, Vector3.down);

    if (Physics.Raycast(ray, out rayCastHit, 1000, layerMask))
    {
        offsetPosition = rayCastHit.point + new Vector3(0, floatAbove, 0);
    }
    else
    {
        offsetPosition = new Vector3 (gameObject.transform.position.x, floatAbove, gameObject.transform.position.z);
    }

    // The hover y is clamped as an absolute height: 30 to 40 for Helicopter, 60 to 75 otherwise.
    // For a Helicopter, ground at y 10 gives 35, which is kept, and ground at y 50 gives 75,
    // clamped to 40.
    offsetPosition.y = helicopter.unitData.typeSetting == "Helicopter" ? Mathf.Max(30, Mathf.Min(40, offsetPosition.y)) : Mathf.Max(60, Mathf.Min(75, offsetPosition.y));
}

public override void Update()
{
    if (Data.pause) return;

    if (CharacterManager.monsters.Count > 0 && actualTarget == null)
    {
        actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
    }

    // Target data is refreshed on every unpaused frame, and the first monster's body part becomes
    // the target when none is set.
    targetData  = TargetManager.GetTargetData(gameObject, actualTarget);

    deltaTime = Time.deltaTime;

    // The timer advances 2.5 radians per second and drives the hover bob.
    timer += deltaTime * 2.5f;

    // Actual AI here
    helicopterData.rigidBody.velocity = Vector3.zero;

    // Velocity is zeroed just above on each unpaused frame. An inactive unit is forced to IDLE
    // here.
    if (helicopter.unitActive == false) state = State.IDLE;

    switch (state)
    {
        case State.INACTIVE:
        break;

        case State.RESET_IDLE:
            idleArrived = false;
            state = State.IDLE;
        break;

        case State.IDLE:
            Vector3 currentHeight = gameObject.transform.position;

            if (idleArrived == false) {
                if (helicopterData.rotorSound.audioSource != null)
                {
                    // Rotor pitch follows the state: 1.5 while climbing, 1.0 while hovering, 1.3
                    // while aiming.
                    helicopterData.rotorSound.audioSource.pitch = 1.5f;
                }

                Vector3 added = new Vector3(0, helicopterData.moveSpeed * 0.333f, 0) * deltaTime;

                // Moves vertically at a third of moveSpeed per second and stops once within one
                // step, so it does not overshoot. With moveSpeed 30 at 60 fps the step is about
                // 0.17.
                if (Mathf.Abs(currentHeight.y - offsetPosition.y) <= added.magnitude) {
                    idleArrived = true;
                }
                else if (currentHeight.y < offsetPosition.y) {
                    gameObject.transform.position += added;
                }
                else {
                    gameObject.transform.position -= added;
                }
            }
            else {
                float cos = Mathf.Cos(timer);
                gameObject.transform.position += new Vector3(0, 1, 0) * (cos * 0.03f); // add to the position, so the push force works

                // The same cosine, scaled by -0.1, gives a small pitch and roll wobble in degrees
                // each frame.
                cos *= -0.1f;

                gameObject.transform.Rotate(cos, 0, cos);

                if (targetData.distanceLeveled <= helicopterData.idleToAimRange && helicopter.unitActive) state = State.AIM;

                if (helicopterData.rotorSound.audioSource != null)
                {
                    helicopterData.rotorSound.audioSource.pitch = 1.0f;
                }
            }
            break;
        
        case State.AIM:
            if (targetData.distanceLeveled > helicopterData.idleToAimRange)
            {
                state = State.IDLE;
                // Out of range: this break exits the switch, and IDLE runs from the next frame.
                break;
            }
            else
            {
                // Orbits the target at rotateSpeed degrees per second while moving forward at half
                // that many units per second.
                gameObject.transform.RotateAround(targetData.position, new Vector3(0, 1, 0), helicopterData.rotateSpeed * deltaTime);
                gameObject.transform.Translate(0, 0, (helicopterData.rotateSpeed * 0.5f) * deltaTime);

                if (helicopterData.rotorSound.audioSource != null)
                {
                    helicopterData.rotorSound.audioSource.pitch = 1.3f;
                }

                // Inside a third of idleToAimRange it also moves along directionLeveled at 0.22 of
                // moveSpeed.
                if (targetData.distanceLeveled <= helicopterData.idleToAimRange * 0.3333f)
                {
                    gameObject.transform.position += targetData.directionLeveled * ((helicopterData.moveSpeed * 0.22f) * deltaTime);
                }

                // Avoid the Rigidbody overriding the direction

                    Vector3 relative, relativeUnity;
                    Quaternion yawUnity, yaw;

                    // The target is flattened to the body's height so the look rotation is pure
                    // yaw. aimMultiplier halves this turn rate, and currentAngle keeps the yaw
                    // still left to turn.
                    relative      = targetData.position.Flatten(helicopterData.body.transform.position.y);
                    relativeUnity = Vector3.Normalize(relative - helicopterData.body.transform.position);

                    yawUnity      = Quaternion.LookRotation(relativeUnity);

                    yaw = Quaternion.Slerp(helicopterData.rigidBody.rotation, yawUnity, helicopterData.rotateSpeed * deltaTime / aimMultiplier);

                    helicopterData.rigidBody.rotation = yaw;
                    helicopterData.currentAngle = Quaternion.Angle(yawUnity, helicopterData.rigidBody.rotation);

                // Gun rotation

                    yaw = Quaternion.LookRotation(targetData.position - helicopterData.gun.transform.position);
                    helicopterData.gun.transform.rotation = Quaternion.Slerp(helicopterData.gun.transform.rotation, yaw, helicopterData.aimSpeed * aimMultiplier * deltaTime);

                    // After the gun slerps toward the target, its yaw is replaced by the body's,
                    // so the gun keeps only the pitch and roll of its aim.
                    Vector3 euler = helicopterData.gun.transform.eulerAngles;
                    euler.y       = helicopterData.body.transform.eulerAngles.y;     // To avoid the straight-up aim when choppers are active

                    helicopterData.gun.transform.eulerAngles = euler;

                    if (helicopter.unitData.typeSetting == "HeavyHelicopter") {
                        // The heavy launcher copies the gun rotation.
                        helicopterData.launcher.transform.rotation = helicopterData.gun.transform.rotation;
                    }

                // Fire

                    if (helicopterData.currentAngle <= helicopterData.aimToFireAngle)
                    {
                        // Firing needs the yaw to be within aimToFireAngle. The primary fires when
                        // its countdown reaches zero and then reloads to rof.
                        helicopterData.currentRof -= deltaTime;

                        if (helicopterData.currentRof <= 0)
                        {
                            helicopterData.currentRof = helicopterData.rof;

                            hitData = new HitData();
                            hitData.gameObject = targetData.gameObject;

                            helicopter.Fire1(hitData);
                        }

                        if (helicopter.unitData.typeSetting == "HeavyHelicopter") {
                            helicopterData.currentRof2 -= deltaTime;

                            if (helicopterData.currentRof2 <= 0)
                            {
                                // When currentBarrel2 is 1 the next rocket waits a tenth of rof2,
                                // otherwise the full rof2. With rof2 of 4 that is 0.4 s against 4
                                // s.
                                if(helicopterData.currentBarrel2 == 1) {
                                    helicopterData.currentRof2 = helicopterData.rof2 * .1f;
                                }
                                else {
                                    helicopterData.currentRof2 = helicopterData.rof2;
                                }

                                hitData = new HitData();
                                hitData.gameObject = targetData.gameObject;

                                // The rocket hit data carries the target transform's position.
                                hitData.position = targetData.gameObject.transform.position;

                                helicopter.Fire2(hitData); // Just throw the rockets...   :(
                            }
                        }
                    }

                    else
                    {
                        // Out of alignment, the primary resets to 0 and fires on the first aligned
                        // frame, while rockets reset to the full rof2 delay.
                        helicopterData.currentRof = 0;
                        helicopterData.currentRof2 = helicopterData.rof2;
                    }
            }
        break;
    }
}
}
