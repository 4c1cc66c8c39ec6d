/*
 * Moves a boat on top of Unity physics: it loads tuning and child parts at initialization, applies
 * sailing forces each frame and buoyancy each physics step, and spawns projectiles and effects
 * when its two weapons fire. InitializeSpecific must run first, since it creates the Rigidbody and
 * the data objects every later method reads. UpdateSpecific casts the water ray and stores
 * hitResult, which FixedUpdate reads to decide whether to push the hull up, so buoyancy starts
 * only after a frame update has found water. Fire1 and Fire2 are called from outside, and each
 * cycles through its own muzzle dummies.
 */
using UnityEngine;

public class Boat : Unit
{
    public BoatData boatData;
    public BoatSailData boatSailData;
    public bool floating;

    private SFX3DData soundData;
    private SFX3DData soundData2;

    private Vector3 floatForce = Vector3.zero;
    /// <summary>
    /// Bit mask selecting only layer index 4, so the water ray in UpdateSpecific ignores every
    /// other layer.
    /// </summary>
    private LayerMask layerMask = 1 << 4;

    private GameObject rings;
    private GameObject foam;
    /// <summary>
    /// Height of the water at the last ray hit; it keeps its last value (0 before any hit) while
    /// the ray misses and is the reference for sinking.
    /// </summary>
    private float waterY;

    private Ray ray;
    private RaycastHit rayCastHit;
    private bool hitResult;

    protected override void InitializeSpecific()
    {
        boatData = new BoatData();
        // Settings are looked up by the unit's typeSetting, so the same class serves "Boat" and
        // "HeavyBoat" with different tuning.
        boatData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["BoatSettings"].d[unitData.typeSetting].d, unitData.typeSetting, boatData) as BoatData;

        boatData.currentRof = 0;
        boatData.currentRof2 = boatData.rof2;

        if (UnitManager.rapidFire)
        {
            // Rapid fire cuts the primary reload to a tenth, e.g. rof 2 becomes 0.2 seconds; rof2
            // is left as loaded.
            boatData.rof *= 0.1f;
        }

        boatData.currentRof = boatData.rof;

        boatSailData = new BoatSailData();
        boatSailData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["BoatSailSettings"].d[unitData.typeSetting].d, unitData.typeSetting, boatSailData) as BoatSailData;

        // Parts are found by prefab name plus a suffix; BoatAIController rotates all three, so
        // each prefab needs these children.
        boatData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Body");
        boatData.turret = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Turret");
        boatData.barrel = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Barrel");

        boatData.wakes = (GameObject)Loader.LoadGameObject("Effects/WaterWakes" + unitData.prefab + "_PS");
        boatData.wakes.transform.ResetToParent(gameObject);

        // Only the "Boat" type gets the water-burst effect; bursts stays null otherwise, and
        // UpdateSpecific touches it only for "Boat".
        if (unitData.typeSetting == "Boat")
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, "BoatWaterBurst_Dummy");
            boatData.burst = (GameObject)Loader.LoadGameObject("Effects/BoatWaterBurst_PS");
            boatData.burst.transform.ResetToParent(dummy);
            boatData.bursts = boatData.burst.GetComponentsInChildren<ParticleSystem>();
        }

        boatData.muzzleFlashes = new System.Collections.Generic.List<GameObject>();

        // Scans dummies numbered 1 to 3 and skips missing ones, so the list holds zero to three
        // entries and Fire1 cycles only through those found.
        for (int i = 1; i < 4; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");

            if(dummy == null) continue;

            boatData.muzzleFlashes.Add(dummy);

            GameObject test = (GameObject)Loader.LoadGameObject("Effects/" + boatData.muzzleFlash + "_PS");
            test.transform.ResetToParent(dummy);
        }

        boatData.muzzleFlashes2 = new System.Collections.Generic.List<GameObject>();

        // Same scan for the secondary weapon, using the "MuzzleFlash2_" naming.
        for (int i = 1; i < 4; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash2_" + i + "_Dummy");

            if (dummy == null) continue;

            boatData.muzzleFlashes2.Add(dummy);

            GameObject temp = (GameObject)Loader.LoadGameObject("Effects/" + boatData.muzzleFlash2 + "_PS");
            temp.transform.ResetToParent(dummy);
        }

        boatData.wakes.transform.Translate(0, 0.15f, 0);
        rings = GenericFunctionsScript.FindChild(boatData.wakes, "Rings");
        foam = GenericFunctionsScript.FindChild(boatData.wakes, "Foam");

        boatData.rigidBody = gameObject.AddComponent<Rigidbody>();
        boatData.rigidBody.mass = unitData.mass;
        // Freezing pitch and roll leaves only turning about the vertical axis; UpdateSpecific also
        // flattens the rotation each frame.
        boatData.rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        boatData.rumbleData1 = Rumble.GetData(unitData.prefab);
        boatData.rumbleData2 = Rumble.GetData(unitData.prefab + "Secondary");
    }

    /// <summary>
    /// Buoyancy, applied only while the origin is below y 0 and the last ray found water. The push
    /// grows with depth: with strength 80 at y -0.5 it is 80 × (0.25 + 0.5) = 60, plus damping
    /// times the speed along -up, so sinking adds force and rising removes some. Multiplying by
    /// mass makes the result an acceleration independent of weight.
    /// </summary>
    void FixedUpdate()
    {
        float yPosition = transform.position.y;
        Vector3 carPosition = transform.position;
        // Reset each step so floating is true only in steps where the force was applied.
        floating = false;

        if (yPosition < 0 && hitResult)
        {
            float force = boatSailData.strength * (0.25f + Mathf.Abs(yPosition));
            Vector3 localVelocity = boatData.rigidBody.GetPointVelocity(carPosition);
            force += boatSailData.damping * Vector3.Dot(localVelocity, -transform.up);
            floatForce = transform.up * (force * boatData.rigidBody.mass);
            boatData.rigidBody.AddForce(floatForce);
            floating = true;
        }
    }

    protected override void UpdateSpecific()
    {
        Vector3 localVelocity = boatData.rigidBody.velocity;
        Vector3 localAngularVelocity = boatData.rigidBody.angularVelocity;
        // Signed forward speed, negative in reverse, so currentSpeedPerc is negative when backing
        // up.
        boatSailData.currentSpeed = Vector3.Dot(localVelocity, transform.forward);

        // Dead zone: speeds under 0.1 either way count as stopped.
        if (Mathf.Abs(boatSailData.currentSpeed) < 0.1f) boatSailData.currentSpeed = 0;

        boatSailData.currentSpeedPerc = boatSailData.currentSpeed / boatSailData.maxSpeed;

        Vector3 localForce = Vector3.zero;
        Vector3 torque = Vector3.zero;
        float localAngularVelocityMag = localAngularVelocity.magnitude;

        // Turn Handling
        if (localAngularVelocityMag > 0)
        {
            float speedFactor = 1f;
            float absoluteSpeed = Mathf.Abs(boatSailData.currentSpeed);
            // With speedFactor fixed at 1, min(turnGain, turnGain + 0.25) is always turnGain.
            float turnGain = Mathf.Min(boatSailData.turnGain, 0.25f + boatSailData.turnGain * speedFactor);

            // Torque opposes the current yaw rate in proportion to turnGain and mass, so a
            // spinning boat slows its turn.
            torque = Vector3.up * (Vector3.Dot(localAngularVelocity, transform.up) * (-turnGain * boatData.rigidBody.mass));
            boatData.rigidBody.AddRelativeTorque(torque);

            // Steering limiter. Prevents weird sliding while boat accelerates, mimmics the back wheels pushing the engine upwards while steering
            if (absoluteSpeed < 20f)
            {
                // At speed 10 this scales the spin by 1 − (0.1 − 0.05) = 0.95; the factor reaches
                // 1 at speed 20.
                boatData.rigidBody.angularVelocity *= 1f - (0.1f - absoluteSpeed * 0.005f);
            }
            if (absoluteSpeed < 5f)
            {
                // Below speed 5 both cuts apply: at speed 2 the spin keeps 0.91 × 0.88 ≈ 0.80 per
                // frame; this factor reaches 1 at speed 5.
                boatData.rigidBody.angularVelocity *= 1f - (0.2f - absoluteSpeed * 0.04f);
            }
        }

        // Stabilize angular velocity
        localAngularVelocity = boatData.rigidBody.angularVelocity;
        localAngularVelocity.x = 0;
        localAngularVelocity.z = 0;
        boatData.rigidBody.angularVelocity = localAngularVelocity;

        // Stabilize rotation on x-axis
        var bodyRotation = boatData.rigidBody.rotation.eulerAngles;
        // Keeping only yaw holds the hull level; the visible lean is applied separately to the
        // body child.
        boatData.rigidBody.rotation = Quaternion.Euler(new Vector3(0, bodyRotation.y, 0));
        transform.rotation = boatData.rigidBody.rotation;

        // Grip handling
        float dotRight = Vector3.Dot(transform.right, boatData.rigidBody.velocity);
        // Force along local x against the sideways velocity; a larger grip removes sideways drift
        // faster.
        localForce = new Vector3(1, 0, 0) * (-dotRight * boatData.rigidBody.mass * boatSailData.grip);
        boatData.rigidBody.AddRelativeForce(localForce);

        // Braking
        if (controller.verMoveAxis == 0)
        {
            // Without forward or back input, drag pushes against the forward speed in proportion
            // to it, slowing the boat in either direction.
            localForce = new Vector3(0, 0, -1) * (boatSailData.currentSpeed * boatSailData.drag * boatData.rigidBody.mass);
            boatData.rigidBody.AddRelativeForce(localForce);
        }

        // Floating handling
        ray = new Ray(gameObject.transform.position + new Vector3(0, 10, 0), Vector3.down);
        hitResult = Physics.Raycast(ray, out rayCastHit, 10f, layerMask);

        if(hitResult) waterY = rayCastHit.point.y;

        if (!hitResult)
        {
            // With no water under it, the boat is destroyed once its origin is 0.3 below the last
            // known water height.
            if(gameObject.transform.position.y <= waterY - 0.3f)
            {
                Destroy();
            }
        }

        if(unitData.typeSetting == "Boat")
        {
            float deltaTime = Time.deltaTime;
            Vector3 targetEulerAngles = boatData.body.transform.eulerAngles;
            // Pitch eases toward −12 degrees at full speed and roll toward ±15 degrees by the
            // rounded view input times speed, e.g. perc 1 and horViewAxis 0.6 round to a −15
            // target; the 3 × deltaTime step makes the lean lag slightly.
            targetEulerAngles.x = Mathf.LerpAngle(targetEulerAngles.x, -12 * boatSailData.currentSpeedPerc, 3 * deltaTime);
            targetEulerAngles.z = Mathf.LerpAngle(targetEulerAngles.z, -15 * Mathf.RoundToInt(controller.horViewAxis) * boatSailData.currentSpeedPerc, 3 * deltaTime);
            boatData.body.transform.eulerAngles = targetEulerAngles;

            // Spray speed follows boat speed, e.g. 22 at half speed.
            float startSpeed = 44f * boatSailData.currentSpeedPerc;

            foreach (ParticleSystem particle in boatData.bursts)
            {
                var main = particle.main;
                main.startSpeed = startSpeed;
            }
        }

        // Rings emit only at or below 15% of max speed, reverse included.
        if (boatSailData.currentSpeedPerc > 0.15f)
        {
            rings.SetEmissionInChildren(false);
        }
        else
        {
            rings.SetEmissionInChildren(true);
        }
    }

    protected override void EnterUnitSpecific()
    {
        boatSailData.sound = gameObject.AddComponent<BoatSailSound>();
        boatSailData.sound.Initialize(unitData.prefab, boatSailData, controller);

        if(unitData.typeSetting == "Boat")
        {
            // The "Boat" type triples the pitch settings, e.g. defaults 5 and 1.6 become 15 and
            // 4.8.
            boatSailData.sound.maxPitch *= 3f;
            boatSailData.sound.pitchMultiplier *= 3f;
        }
    }

    protected override void ExitUnitSpecific()
    {
    }

    public override void Disable(bool aState)
    {
        boatData.rigidBody.isKinematic = aState;
    }

    public override void OnCollisionEnter(Collision collision)
    {
        // Any collision destroys the boat once health is at or below a third of max unless the
        // unit is dynamic, e.g. 99 or less of 300.
        if(unitData.health <= unitData.maxHealth * 0.33f && !unitData.dynamic)
        {
            Destroy();
        }

        // Integer Random.Range excludes its upper bound, so one of ObjectBounce1 to ObjectBounce4
        // plays.
        Scripts.audioManager.PlaySFX3D("Effects/ObjectBounce" + UnityEngine.Random.Range(1, 5), gameObject, "Small");
    }

    public void Fire1(HitData aHitData)
    {
        // currentBarrel starts at 1 and is read as index minus one; WrapAdd advances it over the
        // number of dummies found.
        boatData.currentBarrel = boatData.currentBarrel.WrapAdd(boatData.muzzleFlashes.Count);

        GameObject retFlash = boatData.muzzleFlashes[boatData.currentBarrel - 1];
        // The barrel's forward with its vertical part removed, so the shot travels level whatever
        // the barrel pitch.
        Vector3 dir = boatData.barrel.transform.forward.SetY(0).normalized;

        ProjectileData data = ProjectileManager.AddProjectile(boatData.projectile, retFlash.transform.position, dir, unitData.owner, aHitData);
        data.sender = gameObject;

        if(UnitManager.rapidFire) data.damage *= UnitManager.rapidFireMultiplier;

        // Destroying the previous shot's sound keeps at most one primary firing sound per boat.
        if(soundData != null) soundData.Destroy();
        soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + boatData.sound, retFlash, unitData.prefab + "Fire");

        retFlash.PlayInChildren();
        LightManager.AddLightFlash(boatData.lightFlash, retFlash.transform.position);
        CameraManager.AddShake(retFlash.transform.position, 15f, Vector3.one * boatData.shake);
        controller.Rumble(boatData.rumbleData1);
    }

    public void Fire2(HitData aHitData)
    {
        boatData.currentBarrel2 = boatData.currentBarrel2.WrapAdd(boatData.muzzleFlashes2.Count);

        GameObject retFlash = boatData.muzzleFlashes2[boatData.currentBarrel2 - 1];

        // Secondary projectiles launch straight up from the secondary dummies, with the hit data
        // carrying the target.
        ProjectileData data = ProjectileManager.AddProjectile(boatData.projectile2, retFlash.transform.position, Vector3.up, unitData.owner, aHitData);
        data.sender = gameObject;

        if(soundData2 != null) soundData2.Destroy();
        soundData2 = Scripts.audioManager.PlaySFX3D("Weapons/" + boatData.sound2, retFlash, unitData.prefab + "Fire2");

        retFlash.PlayInChildren();
        LightManager.AddLightFlash(boatData.lightFlash2, retFlash.transform.position);
        CameraManager.AddShake(retFlash.transform.position, 20f, Vector3.one * boatData.shake2);
        controller.Rumble(boatData.rumbleData2);
    }
}
