/*
 * Drives a player-controlled boat on each unpaused frame. Update reads move, fire, exit and view
 * input, passes the view axes to the seated man's camera, then calls Sail and AimAndFire, which
 * both use the fields Update just set. Sail applies thrust and steering to the rigidbody.
 * AimAndFire casts a camera ray to choose the hit target, pitches the barrel and fires on
 * countdowns. The Boats input mapping is enabled at initialization and disabled in Destroy.
 */
using Rewired;
using UnityEngine;

public class BoatUserController : UnitInputController
{
private Boat boat;
private BoatData boatData;
private BoatSailData boatSailData;
private float deltaTime;
public HitData hitData;
private GameObject cameraObject;
private Ray ray;
private RaycastHit rayCastHit;
private LayerMask layerMask;

/// <summary>
/// The boat data and the active camera are cached once here, so AimAndFire keeps using this camera
/// object.
/// </summary>
public override void InitializeSpecific()
{
    boat = gameObject.GetComponent<Boat>();
    boatData = boat.boatData;
    boatSailData = boat.boatSailData;
    hitData = new HitData();
    cameraObject = CameraManager.activeCamera;
    layerMask = ProjectileManager.projectileLayerMask;

    InputManager.SetManUnitMapping(playerInput, "Boats", true);
}

public override void Update()
{
    if (Data.pause) return;

    base.Update();

    deltaTime = Time.deltaTime;

    horMoveAxis = playerInput.GetAxis("Move Unit Horizontal");
    verMoveAxis = playerInput.GetAxis("Move Unit Vertical");
    primaryFire = playerInput.GetButton("Fire Primary");
    secondaryFire = playerInput.GetButton("Fire Secondary");
    use = playerInput.GetButtonDown("Exit Unit");

    // View axes are scaled by the man sensitivity, and for joysticks by a further multiplier,
    // before the turret and the camera use them.
    horViewAxis = (playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity);
    verViewAxis = (playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity);

    if (lastUsedControllerType == ControllerType.Joystick)
    {
        horViewAxis *= GameData.joystickMultiplier;
        verViewAxis *= GameData.joystickMultiplier;
    }

    // Heavy boat turret
    if (boat.unitData.typeSetting == "HeavyBoat") {
        boatData.turret.transform.Rotate(0, horViewAxis, 0);
    }

    unit.unitInUseData.man.manData.cameraScript.mouseSettings.xInput = horViewAxis;
    unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis;

    Sail();
    AimAndFire();
}

private void Sail()
{
    Vector3 velocity = boatData.rigidBody.velocity;

    // Signed speed along the bow: positive going forward, negative going astern.
    boatSailData.currentSpeed = Vector3.Dot(velocity, transform.forward);
    boatSailData.currentSpeedPerc = boatSailData.currentSpeed / boatSailData.maxSpeed;

    var upSpeed	 =  boat.boatSailData.maxSpeed;
    var downSpeed = -boat.boatSailData.maxSpeed * .5f;

    if (verMoveAxis > 0.01f)
    {
        // Force scales with the gap to maxSpeed, capped at 30, so thrust fades near top speed and
        // becomes braking above it. With maxSpeed 20, a speed of 5 gives a gap of 15 and a speed
        // of 25 gives -5.
        var speedGap = Mathf.Min(upSpeed - boatSailData.currentSpeed, 30.0f);
        var force    = new Vector3(0, 0, 1) * (verMoveAxis * boatData.rigidBody.mass * speedGap * boatSailData.accelerationGain);
        boatData.rigidBody.AddRelativeForce(force);
    }

    if (verMoveAxis < -0.01f)
    {
        // With maxSpeed 20 the reverse target is -10. At speed 0 the gap is -10, and the negative
        // axis times the negative gap is positive, so the (0,0,-1) force pushes astern until the
        // speed nears -10. This gap is not capped.
        var speedGap = downSpeed - boatSailData.currentSpeed;
        var force    = new Vector3(0, 0, -1) * (verMoveAxis * boatData.rigidBody.mass * speedGap * boatSailData.decelerationGain);
        boatData.rigidBody.AddRelativeForce(force);
    }

    // Standard boat only

    if (boat.unitData.typeSetting == "Boat") {
        // Standard boats steer from the horizontal view axis by setting the rotation directly.
        // Other types turn with torque from the horizontal move axis.
        Vector3 steerChange  = gameObject.transform.localEulerAngles + new Vector3(0, horViewAxis * (boatSailData.turnGain * 0.07f), 0);
        Quaternion rotation = Quaternion.Euler(steerChange);

        boatData.rigidBody.MoveRotation(rotation);
    }
    else
    {
        if (horMoveAxis < -0.01f)
        {
            var torque = new Vector3 (0, -1, 0) * (horMoveAxis * -boatSailData.turnGain * boatData.rigidBody.mass);

            // Torque is inverted while reversing so a turn input keeps its direction when going
            // astern.
            if (boatSailData.currentSpeed < 0) torque = -torque;

            boatData.rigidBody.AddRelativeTorque(torque);
        }

        if (horMoveAxis > 0.01f)
        {
            var torque = new Vector3 (0, 1, 0) * (horMoveAxis * boatSailData.turnGain * boatData.rigidBody.mass);

            if (boatSailData.currentSpeed < 0) torque = -torque;

            boatData.rigidBody.AddRelativeTorque(torque);
        }
    }
}


private void AimAndFire()
{
// Aiming

    GameObject muzzleFlash = boatData.muzzleFlashes[boatData.currentBarrel-1];

    // The ray starts ahead of the camera by the camera-to-muzzle distance, so objects between the
    // camera and the current muzzle are not hit. currentBarrel is 1-based.
    Vector3 origin  = cameraObject.transform.position;
    float magnitude = (cameraObject.transform.position - muzzleFlash.transform.position).magnitude;
    origin         += cameraObject.transform.forward * magnitude;

    ray = new Ray(origin, cameraObject.transform.forward);

    Vector3 destination = ray.origin + ray.direction * 1000;

    if (Physics.Raycast(ray, out rayCastHit, 1000, layerMask))
    {
        destination = rayCastHit.point;

        hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
        hitData.result = true;
    }
    else
    {
        hitData = new HitData();
    }

// Gun rotation
    float pitchRange = boat.unitData.typeSetting == "HeavyBoat" ? -30.0f : -45.0f;

    if (hitData.result)
    {
        Vector3 lookFlat  = (hitData.position.SetY(0) - boatData.barrel.transform.position.SetY(0)).normalized;
        Vector3 lookTrue  = (hitData.position - boatData.barrel.transform.position).normalized;

        // The unsigned angle between the true and flattened look directions is subtracted from the
        // base pitch. A target 10 units up and 10 across gives 45, turning -45 into -90.
        float viewOffset= Vector3.Angle(lookTrue, lookFlat);

        pitchRange -= viewOffset;
    }

    Quaternion destinationRot = Quaternion.AngleAxis(pitchRange, Vector3.right);

    boatData.barrel.transform.localRotation = Quaternion.Lerp(boatData.barrel.transform.localRotation, destinationRot, boatData.aimSpeed * deltaTime);

// Fire

    if (primaryFire)
    {
        // Counts down while the trigger is held, fires once below zero, then reloads to rof.
        // Releasing resets it to 0, so the next press fires on its first frame.
        boatData.currentRof -= deltaTime;

        if (boatData.currentRof < 0)
        {
            boatData.currentRof = boatData.rof;

            boat.Fire1(hitData);
        }
    }
    else
    {
        boatData.currentRof = 0;
    }

    if (boat.unitData.typeSetting == "HeavyBoat") {
        if (secondaryFire)
        {
            boatData.currentRof2 -= deltaTime;

            if (boatData.currentRof2 < 0)
            {
                boatData.currentRof2 = boatData.rof2;

                boat.Fire2(hitData);
            }
        }
        else
        {
            boatData.currentRof2 = 0;
        }
    }

    if (use) boat.ExitUnit();
}

public override void Destroy()
{
    InputManager.SetManUnitMapping(playerInput, "Boats", false);
    
    Destroy(this);
    boat.boatSailData.sound.Destroy();
}

}
