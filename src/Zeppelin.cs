/*
 * Sets up a zeppelin unit and carries out its rotors, collisions, firing and crash. Setup gathers
 * the body parts, barrel dummies, Rigidbody and two muted rotor loops. InitializeAfterDelay
 * enables those loops. Each frame UpdateSpecific spins the rotors at speeds written by the
 * controller and saves the velocity. OnCollisionEnter turns the impact into a damage projectile
 * against whatever was struck, then puts the saved velocity back. Damage handles health thresholds
 * and the hit flash. AddCrashEffect and UpdateCrashEffect tip the craft over and drive it forward.
 */
using System.Collections.Generic;
using UnityEngine;

public class Zeppelin : Unit
{
    public ZeppelinData zeppelinData;
    private SFX3DData soundData;
    /// <summary>
    /// Velocity saved each update so a collision can undo the physics bounce.
    /// </summary>
    private Vector3 storedVelocity;

    protected override void InitializeSpecific()
    {
        zeppelinData = new ZeppelinData();
        zeppelinData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PlaneSettings"].d[unitData.typeSetting].d, unitData.typeSetting, zeppelinData) as ZeppelinData;

        zeppelinData.currentRof = 0f;

        zeppelinData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Body");
        zeppelinData.engines = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Engines");
        zeppelinData.leftRotor = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_LeftRotor");
        zeppelinData.rightRotor = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_RightRotor");
        zeppelinData.turret = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Turret");
        zeppelinData.launcher = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "_Launchers");

        // Muzzle flash
        zeppelinData.muzzleFlashes = new List<GameObject>();

        // Looks for up to three barrel dummies, numbered 1 to 3, and skips missing ones. The
        // dummies, not the loaded effects, are stored.
        for (int i = 1; i < 4; i++)
        {
            GameObject dummy = GenericFunctionsScript.FindChild(gameObject, unitData.prefab + "MuzzleFlash" + i + "_Dummy");

            if (dummy == null)
                continue;

            zeppelinData.muzzleFlashes.Add(dummy);
            GameObject muzzleFlash = Loader.LoadGameObject("Effects/" + zeppelinData.muzzleFlash + "_PS");
            muzzleFlash.transform.ResetToParent(dummy);
        }

        // Other
        zeppelinData.rigidBody = gameObject.AddComponent<Rigidbody>();
        zeppelinData.rigidBody.mass = unitData.mass;
        zeppelinData.rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        zeppelinData.rigidBody.useGravity = false;
        zeppelinData.rigidBody.freezeRotation = true;
        zeppelinData.collider = unit.GetComponent<MeshCollider>();
        UnitManager.SetupUnitCollisionRouter(gameObject);

        // Sound
        zeppelinData.leftRotorSound = Scripts.audioManager.PlaySFX3D("Vehicles/HelicopterLoop", zeppelinData.leftRotor, "Zeppelin");
        zeppelinData.rightRotorSound = Scripts.audioManager.PlaySFX3D("Vehicles/HelicopterLoop", zeppelinData.rightRotor, "Zeppelin");
        // Both rotor loops start muted; InitializeAfterDelay enables them.
        zeppelinData.leftRotorSound.audioSource.enabled = false;
        zeppelinData.rightRotorSound.audioSource.enabled = false;

        zeppelinData.rumbleData = Rumble.GetData(unitData.prefab);
    }

    protected override void InitializeAfterDelay()
    {
        initializedAfterDelay = true;

        // Only the left source is checked before both are enabled.
        if (zeppelinData.leftRotorSound.audioSource != null)
        {
            zeppelinData.leftRotorSound.audioSource.enabled = true;
            zeppelinData.rightRotorSound.audioSource.enabled = true;
        }
    }

    protected override void UpdateSpecific()
    {
        // Rotate takes degrees per call, so rotor spin is twice the speed value per frame and
        // depends on frame rate. The speeds come from ZeppelinUserController.
        zeppelinData.leftRotor.transform.Rotate(new Vector3(0f, 0f, zeppelinData.leftRotorSpeed * 2));
        zeppelinData.rightRotor.transform.Rotate(new Vector3(0f, 0f, zeppelinData.rightRotorSpeed * 2));

        // Sampled every update, before the next collision callback can change the velocity.
        storedVelocity = zeppelinData.rigidBody.velocity;
    }

    public override void OnCollisionEnter(Collision collision)
    {
        // At or below a third of max health, a collision destroys a non-dynamic zeppelin; for
        // example, with maxHealth 300 the limit is 99.
        if (unitData.health <= unitData.maxHealth * 0.33f && !unitData.dynamic)
            Destroy();

        if (collision.gameObject.layer == 13)
            return;

        // Crashing damage, some % of crashing force is returned to deal damage, for the laughs
        Scripts.audioManager.PlaySFX3D("Effects/ObjectBounce" + Random.Range(1, 5), gameObject, "Small");
        ProjectileData projectileData = new ProjectileData();
        HitData hitData = new HitData();
        float speed = zeppelinData.rigidBody.velocity.magnitude;
        float damage = speed * 0.5f;
        projectileData.damage = damage;
        projectileData.direction = (collision.gameObject.transform.position - gameObject.transform.position).normalized;
        projectileData.sender = gameObject;
        // Setting the owner keeps the target's Damage from ignoring a projectile that has a Unit
        // as sender.
        projectileData.owner = unitData.owner;
        projectileData.strength = speed * 2f;
        projectileData.target = hitData.gameObject = collision.gameObject;
        ProjectileManager.ProjectileDamage(projectileData, hitData);

        // Restoring the velocity from before the impact cancels the speed change from the
        // collision, so the zeppelin keeps its course.
        zeppelinData.rigidBody.velocity = storedVelocity;
    }

    protected override void EnterUnitSpecific()
    {
        // Levels the body tilt when someone boards.
        zeppelinData.body.transform.localRotation = Quaternion.identity;
    }

    public override void Disable(bool aState)
    {
        zeppelinData.rigidBody.isKinematic = aState;
    }

    public void Fire1(HitData aHitData)
    {
        zeppelinData.currentBarrel = zeppelinData.currentBarrel.WrapAdd(zeppelinData.muzzleFlashes.Count);
        GameObject muzzleFlash = zeppelinData.muzzleFlashes[zeppelinData.currentBarrel - 1];
        // The Y part of the launcher's forward is zeroed, so shots travel horizontally whatever
        // the launcher's pitch.
        Vector3 direction = zeppelinData.launcher.transform.forward.SetY(0f).normalized;
        ProjectileManager.AddProjectile(zeppelinData.projectile, muzzleFlash.transform.position, direction, unitData.owner, aHitData).sender = gameObject;

        if (soundData != null)
            soundData.Destroy();

        soundData = Scripts.audioManager.PlaySFX3D("Weapons/" + zeppelinData.sound, muzzleFlash, unitData.prefab + "Fire");
        muzzleFlash.PlayInChildren();
        LightManager.AddLightFlash(zeppelinData.lightFlash, muzzleFlash.transform.position);
        CameraManager.AddShake(muzzleFlash.transform.position, 25f, Vector3.one * zeppelinData.shake);
        controller.Rumble(zeppelinData.rumbleData);
    }

    /// <summary>
    /// The same filters as the jet: it skips if destroyed or if the projectile is its own, and
    /// ignores Unit-sent projectiles with no owner.
    /// </summary>
    public override void Damage(ProjectileData aProjectileData)
    {
        if (unitData.destroyed || aProjectileData.sender == gameObject)
            return;

        if (aProjectileData.sender != null && aProjectileData.sender.GetComponent<Unit>() != null && aProjectileData.owner == null)
            return;

        unitData.health -= aProjectileData.damage;
        lastDamagedBy = aProjectileData.owner;

        if (unitData.health <= 0f)
            AddCrashEffect();

        if (unitData.health <= 10 && !unitData.damageEffect && !unitData.destroyed)
            AddDamageEffect();

        foreach (KeyValuePair<Renderer, Material[]> pair in source)
            pair.Key.sharedMaterial = hit;

        hitDuration = Time.deltaTime * hitFrames;
        hitMaterialsOn = true;
    }

    public override void AddCrashEffect()
    {
        if (unitData.crashEffect)
            return;

        unitData.unitCrashEffect = gameObject.AddComponent<UnitCrashEffect>();
        unitData.unitCrashEffect.Initialize(this, controller.playerInput);

        zeppelinData.leftRotorSound.Destroy();
        zeppelinData.rightRotorSound.Destroy();

        Rigidbody rb = zeppelinData.rigidBody;

        rb.useGravity = true;
        rb.freezeRotation = false;
        // Drag 3 slows the fall and spin, unlike the jet crash, which keeps zero drag.
        rb.drag = 3f;

        // Torque
        int direction = Random.Range(0, 2) * 2 - 1;
        rb.AddTorque(new Vector3(rb.mass * -70f, rb.mass * 8e2f * direction, 0));
    }

    public override void UpdateCrashEffect()
    {
        Rigidbody rb = zeppelinData.rigidBody;

        // Applied on each call, this keeps a forward push of 70 × mass while crashing.
        rb.AddForce(gameObject.transform.forward * (rb.mass * 70));
    }

    public override void AirDamage(ProjectileData aProjectileData)
    {
    }
}
