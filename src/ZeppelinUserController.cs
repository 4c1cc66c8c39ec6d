/*
 * Turns a player's input into the zeppelin's motion, rotor feedback and launcher aim, once per
 * frame. Update reads the axes and buttons and yaws the body. It applies proportional forces
 * toward a target speed on the vertical and forward axes, adds per-axis drag and an altitude
 * ceiling, and tilts the body. It then feeds the rotor speeds and sound pitch back into the shared
 * ZeppelinData. Aiming casts a camera ray to set hitData, which Fire1 receives when the
 * rate-of-fire timer runs out. Destroy removes the input mapping and settles the zeppelin.
 */
using UnityEngine;
using Rewired;

public class ZeppelinUserController : UnitInputController
{
    /// <summary>
    /// Gain on the difference between target and current speed; x is never used here.
    /// </summary>
    private Vector3 accelerationMultiplier = new Vector3(1.4f, 1.4f, 1.4f);
    /// <summary>
    /// Fraction of local velocity cancelled per axis, per frame; z bleeds off less than x and y.
    /// </summary>
    private Vector3 dragMultiplier = new Vector3(0.95f, 0.95f, 0.9f);
    private float maxPitchAngle = 5f;
    private float maxRollAngle = 5f;
    /// <summary>
    /// World height above which a downward force is added.
    /// </summary>
    private float maxYOffset = 85f;
    private Vector3 currentAimAtPosition = Vector3.zero;
    private Vector3 aimAtPosition = Vector3.zero;

    private Zeppelin zeppelin;
    private ZeppelinData zeppelinData;
    private float deltaTime;
    public HitData hitData;
    private GameObject cameraObject;
    private Ray ray;
    private RaycastHit rayCastHit;
    private LayerMask layerMask;
    private float lerpFactor;

    private float baseRotorSpeed;
    private float currentLeftRotorSpeed;
    private float currentRightRotorSpeed;
    public float addLeftRotorSpeed;
    public float addRightRotorSpeed;

    public override void InitializeSpecific()
    {
        zeppelin = gameObject.GetComponent<Zeppelin>();
        zeppelinData = zeppelin.zeppelinData;
        hitData = new HitData();
        cameraObject = CameraManager.activeCamera;
        layerMask = ProjectileManager.projectileLayerMask;

        // Set rotation
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        // Idle rotor speed; the sound pitch formula treats 6 as the neutral point.
        baseRotorSpeed = 6;

        // Kept off so the controller's forces alone move the body.
        zeppelinData.rigidBody.useGravity = false;
        zeppelinData.rigidBody.freezeRotation = true;

        // Switches the player to the "Helicopters" input map; Destroy switches it back.
        InputManager.SetManUnitMapping(playerInput, "Helicopters", true);
    }

    public override void Update()
    {
        // Skipped entirely while paused, including base.Update.
        if (Data.pause)
            return;
        base.Update();

        deltaTime = Time.deltaTime;

        horMoveAxis = playerInput.GetAxis("Move Unit Horizontal");
        verMoveAxis = playerInput.GetAxis("Move Unit Vertical");
        horMoveAxisAsBool = horMoveAxis != 0f;
        horViewAxis = playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity;
        verViewAxis = playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity;

        // Joystick view input gets an extra multiplier on top of sensitivity.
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
        Vector3 localVelocity = gameObject.transform.InverseTransformDirection(zeppelinData.rigidBody.velocity);

        // Rotation
        float relativeVelocity;
        Vector3 z;
        Vector3 euler = gameObject.transform.localEulerAngles;
        // Yaw changes by horMoveAxis × rotateSpeed degrees per frame through MoveRotation, which
        // suits the frozen-rotation body.
        euler += new Vector3(0f, horMoveAxis * zeppelinData.rotateSpeed, 0f);
        zeppelinData.rigidBody.MoveRotation(Quaternion.Euler(euler));

        // Undoes the sign flip from a reversing frame, so the base spin is positive again before
        // this frame decides.
        baseRotorSpeed = Mathf.Abs(baseRotorSpeed);
        // Turning drives the rotors against each other, -5 and +5 times the axis.
        addLeftRotorSpeed = -5f * horMoveAxis;
        addRightRotorSpeed = +5f * horMoveAxis;

        // Propeller
        Vector3 anglePropeller = zeppelinData.engines.transform.localEulerAngles;
        // Every frame the engine pitch eases 10% back toward level, unless a vertical button pulls
        // it to ±90.
        anglePropeller.x = Mathf.LerpAngle(anglePropeller.x, 0f, 0.1f);

        if (up || down)
            lerpFactor += Mathf.Min(1f, lerpFactor + deltaTime);
        else
            lerpFactor = 0f;
        
        // Vertical
        if (up)
        {
            relativeVelocity = zeppelinData.moveSpeed - localVelocity.y;
            // Force is proportional to the gap from target speed; for example, moveSpeed 10,
            // current up speed 4 and mass 100 give 100 × 6 × 1.4 = 840 upward. It shrinks to zero
            // as the target is reached.
            z = Vector3.up * (zeppelinData.rigidBody.mass * relativeVelocity * accelerationMultiplier.y);
            zeppelinData.rigidBody.AddRelativeForce(z);
            
            anglePropeller.x = Mathf.LerpAngle(anglePropeller.x, -90, lerpFactor);

            // Turn propeller on at a higher rate
            addRightRotorSpeed = addRightRotorSpeed + 10;
            addLeftRotorSpeed = addRightRotorSpeed;
        }
        if (down)
        {
            // The target is -moveSpeed, so the force pushes down until falling at moveSpeed.
            relativeVelocity = -zeppelinData.moveSpeed - localVelocity.y;
            z = Vector3.up * (zeppelinData.rigidBody.mass * relativeVelocity * accelerationMultiplier.y);
            zeppelinData.rigidBody.AddRelativeForce(z);
            
            anglePropeller.x = Mathf.LerpAngle(anglePropeller.x, 90, lerpFactor);

            // Turn propeller on at a higher rate
            addRightRotorSpeed = addRightRotorSpeed + 10;
            addLeftRotorSpeed = addRightRotorSpeed;
        }

        zeppelinData.engines.transform.localEulerAngles = anglePropeller;

        if (verMoveAxis > 0)
        {
            relativeVelocity = zeppelinData.moveSpeed - localVelocity.z;
            z = Vector3.forward * (verMoveAxis * zeppelinData.rigidBody.mass * relativeVelocity * accelerationMultiplier.z);
            zeppelinData.rigidBody.AddRelativeForce(z);

            // Turn propeller on at a higher rate
            addRightRotorSpeed = addRightRotorSpeed + 10;
            addLeftRotorSpeed = addRightRotorSpeed;
        }
        else if (verMoveAxis < 0)
        {
            relativeVelocity = -zeppelinData.moveSpeed - localVelocity.z;
            // Vector3.back times a negative axis times a usually negative gap gives a net backward
            // push toward -moveSpeed.
            z = Vector3.back * (verMoveAxis * zeppelinData.rigidBody.mass * relativeVelocity * accelerationMultiplier.z);
            zeppelinData.rigidBody.AddRelativeForce(z);

            // Turn propeller on at a higher rate
            addRightRotorSpeed = addRightRotorSpeed + 10;
            addLeftRotorSpeed = addRightRotorSpeed;

            // Reversing flips both the boost and the base, so the rotors spin the other way this
            // frame.
            addRightRotorSpeed = addRightRotorSpeed * -1f;
            addLeftRotorSpeed = addRightRotorSpeed;
            baseRotorSpeed = baseRotorSpeed * -1f;
        }

        // Each frame the current rotor speed moves 10% of the way to its target.
        currentLeftRotorSpeed = Mathf.Lerp(currentLeftRotorSpeed, addLeftRotorSpeed, 0.1f);
        currentRightRotorSpeed = Mathf.Lerp(currentRightRotorSpeed, addRightRotorSpeed, 0.1f);

        zeppelinData.leftRotorSpeed = baseRotorSpeed + currentLeftRotorSpeed;
        zeppelinData.rightRotorSpeed = baseRotorSpeed + currentRightRotorSpeed;

        // Pitch offset relative to the idle speed 6; for example, a speed of 12 gives 1, so the
        // pitch is 2 before the clamp cuts it to 1.4, and 6 gives pitch 1. The result stays
        // between 0.4 and 1.4.
        float percentageLeft = (-6 + Mathf.Abs(zeppelinData.leftRotorSpeed)) / 6f;
        float percentageRight = (-6 + Mathf.Abs(zeppelinData.rightRotorSpeed)) / 6f;

        // When turning right, the left sound takes the right rotor's pitch.
        if (horMoveAxis > 0)
            percentageLeft = percentageRight;

        if (zeppelinData.leftRotorSound.audioSource != null)
        {
            zeppelinData.leftRotorSound.audioSource.pitch = Mathf.Min(1.4f, Mathf.Max(0.4f, 1f + 1f * percentageLeft));
            zeppelinData.rightRotorSound.audioSource.pitch = Mathf.Min(1.4f, Mathf.Max(0.4f, 1f + 1f * percentageRight));
        }

        // xDrag
        z = Vector3.left * (localVelocity.x * dragMultiplier.x * zeppelinData.rigidBody.mass);
        zeppelinData.rigidBody.AddRelativeForce(z);

        // yDrag
        z = Vector3.down * (localVelocity.y * dragMultiplier.y * zeppelinData.rigidBody.mass);
        zeppelinData.rigidBody.AddRelativeForce(z);

        if (gameObject.transform.position.y > maxYOffset)
        {
            Vector3 currentPointVelocity = zeppelinData.rigidBody.GetPointVelocity(gameObject.transform.position);
            // The downward push is (85 + 10 × upward speed) × mass; for example, rising at 2 gives
            // 105 × mass, so the zeppelin is pushed back down even when still.
            float relativeVelocityMagnitude = maxYOffset + 10f * Vector3.Dot(currentPointVelocity, transform.up);
            Vector3 offsetForce = -transform.up * (relativeVelocityMagnitude * zeppelinData.rigidBody.mass);
            zeppelinData.rigidBody.AddForce(offsetForce);
        }

        // zDrag
        z = Vector3.back * (localVelocity.z * dragMultiplier.z * zeppelinData.rigidBody.mass);
        zeppelinData.rigidBody.AddRelativeForce(z);

        // Tilt
        float targetAngleZ = 0f;

        if (horMoveAxisAsBool)
            targetAngleZ = -1f * Mathf.RoundToInt(horMoveAxis);
        else
            targetAngleZ = -1f * Mathf.Clamp(horViewAxis, -1f, 1f);

        targetAngleZ *= localVelocity.magnitude / zeppelinData.moveSpeed;

        // Pitch has a cap of 1 but no floor, so reversing gives a nose-down value. Unlike roll,
        // pitch is set directly without easing.
        float targetAngleX = Mathf.Min(1f, localVelocity.z / zeppelinData.moveSpeed);

        Vector3 angle = zeppelinData.body.transform.localEulerAngles;
        float lerpAngleZ = Mathf.LerpAngle(angle.z, maxRollAngle * targetAngleZ, 3f * deltaTime);

        zeppelinData.body.transform.localEulerAngles = new Vector3(maxPitchAngle * targetAngleX, angle.y, lerpAngleZ);

        // Turret
        zeppelinData.turret.transform.Rotate(0, horViewAxis, 0);

        // Launcher
        GameObject muzzel = zeppelinData.muzzleFlashes[zeppelinData.currentBarrel - 1];
        // The ray starts ahead of the camera by the camera-to-muzzle distance plus 3, so geometry
        // between the camera and the barrel is not hit.
        Vector3 rayOrigin = cameraObject.transform.position;
        float distanceToTarget = (cameraObject.transform.position - muzzel.transform.position).magnitude;
        rayOrigin += cameraObject.transform.forward * (distanceToTarget + 3f);
        ray = new Ray(rayOrigin, cameraObject.transform.forward);

        // Falls back to a point 1000 units along the ray, and clears hitData, when nothing is hit.
        Vector3 aimAtPosition = ray.origin + ray.direction * 1000f;

        if (Physics.Raycast(ray, out rayCastHit, 1000f, layerMask))
        {
            aimAtPosition = rayCastHit.point;
            hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
        }
        else
            hitData = new HitData();

        Quaternion beginRotation = zeppelinData.launcher.transform.rotation;
        zeppelinData.launcher.transform.LookAt(aimAtPosition);
        // The look-at angles go through Flatten with the turret's yaw, then the launcher turns
        // only part of the way, aimSpeed × deltaTime, toward that rotation each frame.
        zeppelinData.launcher.transform.eulerAngles = zeppelinData.launcher.transform.eulerAngles.Flatten(zeppelinData.turret.transform.eulerAngles.y);
        zeppelinData.launcher.transform.rotation = Quaternion.Lerp(beginRotation, zeppelinData.launcher.transform.rotation, zeppelinData.aimSpeed * deltaTime);

        // Fire
        if (primaryFire)
        {
            // Counts down while the button is held and fires on going below zero, then waits rof
            // seconds. Releasing resets the timer to 0, so the next press fires on its first
            // frame.
            zeppelinData.currentRof -= deltaTime;

            if (zeppelinData.currentRof < 0)
            {
                zeppelinData.currentRof = zeppelinData.rof;
                zeppelin.Fire1(hitData);
            }
        }
        else
            zeppelinData.currentRof = 0f;

        // Exit
        if (use)
        {
            // Before handing back to ExitUnit, the body is freed to fall and the rotors are
            // stopped.
            zeppelinData.rigidBody.constraints = RigidbodyConstraints.None;
            zeppelinData.rigidBody.useGravity = true;
            zeppelinData.rightRotorSpeed = zeppelinData.leftRotorSpeed = 0;
            zeppelin.ExitUnit();
        }
    }

    public override void Destroy()
    {
        InputManager.SetManUnitMapping(playerInput, "Helicopters", false);
        // Object.Destroy is deferred to the end of the frame, so the velocity reset and body
        // leveling below still run.
        Destroy(this);

        zeppelin.zeppelinData.rigidBody.velocity = Vector3.zero;
        zeppelin.zeppelinData.rigidBody.angularVelocity = Vector3.zero;
        Vector3 euler = zeppelin.zeppelinData.body.transform.localEulerAngles;
        zeppelin.zeppelinData.body.transform.localEulerAngles = new Vector3(0f, euler.y, 0f);
    }
}
