/*
 * Sets up a jet unit and carries out its firing and damage. Setup reads its settings into a
 * JetFighterData, builds the thruster, wing-trail and muzzle-flash effects, and adds a Rigidbody
 * that has no drag or gravity and frozen rotation. The engine loop stays silent until
 * InitializeAfterDelay turns it on. Fire1 and Fire2 each step through their own barrel list and
 * share one firing-sound slot. Damage lowers health, starts the crash or damage effects at
 * thresholds, and flashes the hit material. AddCrashEffect hands the body to gravity and spin.
 */
using System.Collections.Generic;
using UnityEngine;

public class JetFighter : Unit
{
    public JetFighterData jetFighterData;
    /// <summary>
    /// Latest firing sound from either weapon; each new shot destroys it first, so at most one
    /// firing sound from this unit plays at a time.
    /// </summary>
    private SFX3DData soundData;

    protected override void InitializeSpecific()
    {
        jetFighterData = new JetFighterData();
        // The settings row is chosen by unitData.typeSetting under "PlaneSettings", and the parsed
        // result replaces the freshly made object.
        jetFighterData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PlaneSettings"].d[unitData.typeSetting].d, unitData.typeSetting, jetFighterData) as JetFighterData;

        // Starting at zero lets the first shot go out with no wait.
        jetFighterData.currentRof = 0f;
        jetFighterData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Body");
        UnitManager.SetupUnitCollisionRouter(gameObject);

        GameObject dummyThruster = GenericFunctionsScript.FindChild(gameObject, "JetFighterThruster_Dummy");
        // The thruster effect is a loaded instance placed on the dummy. Its emission starts off,
        // and child 1 is hidden until EnterUnitSpecific switches it on in place of child 0.
        jetFighterData.thruster = Loader.LoadGameObject("Effects/JetFighterThruster_PS");
        jetFighterData.thruster.transform.ResetToParent(dummyThruster);
        jetFighterData.thruster.SetEmissionInChildren(false);
        jetFighterData.thruster.transform.GetChild(1).gameObject.SetActive(false);

        jetFighterData.trails = new List<GameObject>();
        // Looks for wing dummies numbered 1 and 2 only and skips any that are missing, so the
        // trail list can hold zero, one or two entries.
        for (int i = 1; i < 3; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "WingSmoke" + i + "_Dummy");

            if (dummy == null)
                continue;

            GameObject trail = Loader.LoadGameObject("Effects/JetFighterWingSmoke_PS");
            trail.transform.ResetToParent(dummy);
            jetFighterData.trails.Add(trail);
        }

        foreach (GameObject trail in jetFighterData.trails)
            trail.SetEmissionInChildren(false);

        // Uni-Turret
        jetFighterData.muzzleFlashes = new List<GameObject>();

        // Up to three primary barrels, numbered 1 to 3. The dummy itself goes into the list, not
        // the effect, so firing uses the dummy's position and forward and plays the effect
        // parented under it.
        for (int i = 1; i < 4; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "CannonMuzzleFlash" + i + "_Dummy");

            if (dummy == null)
                continue;

            jetFighterData.muzzleFlashes.Add(dummy);
            GameObject muzzleFlash = Loader.LoadGameObject("Effects/" + jetFighterData.muzzleFlash + "_PS");
            muzzleFlash.transform.ResetToParent(dummy);
        }

        jetFighterData.muzzleFlashes2 = new List<GameObject>();

        // The same pattern for the secondary weapon, using "MuzzleFlash" dummies and the
        // muzzleFlash2 effect name.
        for (int i = 1; i < 4; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");

            if (dummy == null)
                continue;

            jetFighterData.muzzleFlashes2.Add(dummy);
            GameObject muzzleFlash = Loader.LoadGameObject("Effects/" + jetFighterData.muzzleFlash2 + "_PS");
            muzzleFlash.transform.ResetToParent(dummy);
        }

        jetFighterData.rigidBody = gameObject.AddComponent<Rigidbody>();
        jetFighterData.rigidBody.mass = unitData.mass;
        // Zero drag, no gravity and frozen rotation leave all motion to forces applied from
        // outside; AddCrashEffect later turns gravity and rotation back on.
        jetFighterData.rigidBody.drag = jetFighterData.rigidBody.angularDrag = 0f;
        jetFighterData.rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        jetFighterData.rigidBody.useGravity = false;
        jetFighterData.rigidBody.freezeRotation = true;
        jetFighterData.collider = unit.GetComponent<MeshCollider>();
        jetFighterData.engineSound = Scripts.audioManager.PlaySFX3D("Vehicles/JetFighterLoop", jetFighterData.body, "JetFighter");
        // The loop sound is created here but muted by disabling its source; InitializeAfterDelay
        // enables it.
        jetFighterData.engineSound.audioSource.enabled = false;

        jetFighterData.rumbleData1 = Rumble.GetData(unitData.prefab);
        jetFighterData.rumbleData2 = Rumble.GetData(unitData.prefab + "Secondary");
    }

    protected override void InitializeAfterDelay()
    {
        initializedAfterDelay = true;

        // Only enabled when the audio source still exists.
        if (jetFighterData.engineSound.audioSource != null)
            jetFighterData.engineSound.audioSource.enabled = true;

        Scripts.audioManager.PlaySFX3D("PlayerMan/ManJetPackStart", jetFighterData.body, "Medium");

        // Smoke
        jetFighterData.thruster.SetEmissionInChildren(true);
    }

    protected override void EnterUnitSpecific()
    {
        // Child 0 is hidden and child 1 shown while the unit is occupied; ExitUnitSpecific
        // reverses this. Emission stays on either way, and wing trails stay off.
        jetFighterData.thruster.transform.GetChild(0).gameObject.SetActive(false);
        jetFighterData.thruster.transform.GetChild(1).gameObject.SetActive(true);
        jetFighterData.thruster.SetEmissionInChildren(true);

        foreach (GameObject trail in jetFighterData.trails)
            trail.SetEmissionInChildren(false);
    }

    protected override void ExitUnitSpecific()
    {
        jetFighterData.thruster.transform.GetChild(0).gameObject.SetActive(true);
        jetFighterData.thruster.transform.GetChild(1).gameObject.SetActive(false);
        jetFighterData.thruster.SetEmissionInChildren(true);

        foreach (GameObject trail in jetFighterData.trails)
            trail.SetEmissionInChildren(false);
    }

    public override void Disable(bool aState)
    {
        jetFighterData.rigidBody.isKinematic = aState;
    }

    public void Fire1(HitData aHitData)
    {
        // currentBarrel is read as a 1-based number, hence the -1 when indexing. Fire1 runs only
        // if at least one primary dummy was found.
        jetFighterData.currentBarrel = jetFighterData.currentBarrel.WrapAdd(jetFighterData.muzzleFlashes.Count);
        GameObject muzzleFlash = jetFighterData.muzzleFlashes[jetFighterData.currentBarrel - 1];
        Vector3 direction = muzzleFlash.transform.forward;
        ProjectileData projectileData = ProjectileManager.AddProjectile(jetFighterData.projectile, muzzleFlash.transform.position, direction, unitData.owner, aHitData);
        // Marking the sender lets Damage ignore this unit's own projectiles.
        projectileData.sender = gameObject;

        if (soundData != null)
            soundData.Destroy();

        soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + jetFighterData.sound, muzzleFlash, unitData.prefab + "Fire");

        muzzleFlash.PlayInChildren();
        LightManager.AddLightFlash(jetFighterData.lightFlash, muzzleFlash.transform.position);
        CameraManager.AddShake(muzzleFlash.transform.position, 25f, Vector3.one * jetFighterData.shake);
        controller.Rumble(jetFighterData.rumbleData1);
    }

    public void Fire2(HitData aHitData)
    {
        jetFighterData.currentBarrel2 = jetFighterData.currentBarrel2.WrapAdd(jetFighterData.muzzleFlashes2.Count);
        GameObject muzzleFlash = jetFighterData.muzzleFlashes2[jetFighterData.currentBarrel2 - 1];
        Vector3 direction = muzzleFlash.transform.forward;
        ProjectileData projectileData = ProjectileManager.AddProjectile(jetFighterData.projectile2, muzzleFlash.transform.position, direction, unitData.owner, aHitData);
        projectileData.sender = gameObject;

        // For AI users the projectile's lifetime is reset using idleToAimRange as the distance.
        if (unitInUseData.AI)
            projectileData.ResetLifeTimeOnDistance(jetFighterData.idleToAimRange);

        if (soundData != null)
            soundData.Destroy();

        soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + jetFighterData.sound2, muzzleFlash, unitData.prefab + "Fire");

        muzzleFlash.PlayInChildren();
        LightManager.AddLightFlash(jetFighterData.lightFlash2, muzzleFlash.transform.position);
        CameraManager.AddShake(muzzleFlash.transform.position, 25f, Vector3.one * jetFighterData.shake2);
        controller.Rumble(jetFighterData.rumbleData2);
    }

    public override void Damage(ProjectileData aProjectileData)
    {
        // Ignores hits once destroyed, and hits from its own projectiles.
        if (unitData.destroyed || aProjectileData.sender == gameObject)
            return;

        // Drops projectiles sent by another Unit that carry no owner.
        if (aProjectileData.sender != null && aProjectileData.sender.GetComponent<Unit>() != null && aProjectileData.owner == null)
            return;

        unitData.health -= aProjectileData.damage;
        lastDamagedBy = aProjectileData.owner;

        if (unitData.health <= 0f)
            AddCrashEffect();

        // Damage effect starts once health reaches 10 or less, and only once, because of the
        // damageEffect flag.
        if (unitData.health <= 10 && !unitData.damageEffect && !unitData.destroyed)
            AddDamageEffect();

        foreach (KeyValuePair<Renderer, Material[]> pair in source)
            pair.Key.sharedMaterial = hit;

        // The hit tint lasts about hitFrames frames at the current frame time; for example, with
        // hitFrames 3 at 60 fps the tint lasts 3 × 0.0167 ≈ 0.05 s.
        hitDuration = Time.deltaTime * hitFrames;
        hitMaterialsOn = true;
    }

    public override void AddCrashEffect()
    {
        // Guarded by the crashEffect flag so repeated lethal hits do not stack crash components.
        if (unitData.crashEffect)
            return;

        unitData.unitCrashEffect = gameObject.AddComponent<UnitCrashEffect>();
        unitData.unitCrashEffect.Initialize(this, controller.playerInput);

        jetFighterData.engineSound.Destroy();

        Rigidbody rb = jetFighterData.rigidBody;

        rb.useGravity = true;
        rb.freezeRotation = false;

        // Torque
        int direction = Random.Range(0, 2) * 2 - 1;
        rb.AddTorque(new Vector3(0, 0, rb.mass * 3e3f * direction));
        // Pushes along the forward direction passed through Flatten(0f) and normalized, scaled by
        // 5000 × mass.
        rb.AddForce(gameObject.transform.forward.Flatten(0f).normalized * (rb.mass * 5e3f));

        // Particle fx
        jetFighterData.thruster.transform.parent = ExplosionManager.explosionHolder.transform;
        jetFighterData.thruster.StopInChildren();
        jetFighterData.thruster.AddComponent<DestroyOnParticlesDone>().Initialize();
    }

    public override void AirDamage(ProjectileData aProjectileData)
    {
    }
}
