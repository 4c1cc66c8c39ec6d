/*
 * Runs an ion cannon strike as a state machine that advances once per unpaused frame. BuildUp
 * spawns sub-rays on a ring one at a time and stretches them down from height 500. Move pulls them
 * in to the centre, and InitialBlast stretches the main ray until it fires the impact effects,
 * area damage and sound. DoinIt holds the beam for the duration, CleanUp stops the effects, and
 * BuildDown shrinks the main ray before Remove destroys the object. While damageActive is set, a
 * 0.1 s ticker damages everything in a sphere. Every frame the object also follows target, snaps
 * to the ground and spins.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using Rewired;

public class IonCannon : MonoBehaviour
{

    /// <summary>
    /// Each state hands over only to the next one in this order.
    /// </summary>
    public enum States { BuildUp, Move, InitialBlast, DoinIt, CleanUp, BuildDown, Remove };

    [Header("State")]
    [ReadOnly]
    public States state;
    private GameObject mainRay;

    /// <summary>
    /// subRays counts down as rays spawn; sourceSubRays keeps the original count for the angle step
    /// and the completion check.
    /// </summary>
    private int subRays = 6;
    private int sourceSubRays;
    private float timeBetweenRays = 0.2f;
    private float sourceTimeBetweenRays;
    private float radius = 30f;
    private float height = 500f;
    private float startRotation = 180f;
    private float duration = 20f;

    private bool allScaled;
    private bool allMoved;

    private ParticleSystem blast, core, impact;

    private RaycastHit rayCastHit;
    private Ray rayCastRay;
    private bool hitResult;
    /// <summary>
    /// A mask of 1 selects the Default layer only; it is used by the ground raycast.
    /// </summary>
    private LayerMask layerMask = 1;

    [Header("Damage")]
    [ReadOnly]
    public bool damageActive;
    /// <summary>
    /// Countdown between damage ticks; 0.1 s gives ten ticks per second.
    /// </summary>
    private float damagePer = 0.1f;
    private float sourceDamagePer;
    private float damage;
    private float damageRadius;
    private Renderer impactRenderer;

    private Collider[] colliders;
    [ReadOnly]
    public List<GameObject> damagedObjects = new List<GameObject>();
    private LayerMask damageLayerMask = 489472;
    private ProjectileData projectileData = new ProjectileData();
    private HitData hitData = new HitData();

    [Header("Target")]
    public GameObject target;
    public Vector3 targetPosition;
    public float speed = 8f;

    private LightFlash lightFlash;
    private List<GameObject> ionRays = new List<GameObject>();

    private string areaDamageType = "IonCannonBurst";

    [HideInInspector]
    public LevelAttackData levelAttackData;

    private SFX3DData blastingSFX;

    private void Start()
    {

        // Child order matters: index 0 is the blast, 1 the impact and 2 the core, so reordering
        // the prefab's children breaks these lookups.
        blast = transform.GetChild(0).GetComponent<ParticleSystem>();
        impact = transform.GetChild(1).GetComponent<ParticleSystem>();
        core = transform.GetChild(2).GetComponent<ParticleSystem>();
        impactRenderer = impact.GetComponent<Renderer>();

        sourceSubRays = subRays;
        sourceTimeBetweenRays = timeBetweenRays;
        sourceDamagePer = damagePer;

        mainRay = Loader.LoadGameObject("Effects/Special/IonCannonMainRay_Prefab");
        mainRay.transform.ResetToParent(gameObject);
        // The main ray sits at world height 500 and points down. A zero z scale gives it no length
        // until InitialBlast stretches it.
        mainRay.transform.position = mainRay.transform.position.SetY(height);
        mainRay.transform.Rotate(90f, 0f, 0f);
        mainRay.transform.localScale = new Vector3(3f, 3f, 0f);

        areaDamageType = levelAttackData.key.Contains("Lite") ? areaDamageType + "Lite" : areaDamageType;
        // Damage per second is turned into per-tick damage later by multiplying by the tick
        // interval.
        damage = levelAttackData.damagePerSecond;
    }

    private void Update()
    {

        if (Data.pause)
        {
            return;
        }

        float delta = Time.deltaTime;

        switch (state)
        {

            case States.BuildUp:

                if (subRays > 0)
                {

                    timeBetweenRays -= delta;
                    if (timeBetweenRays <= 0)
                    {
                        GameObject _ionRay = Loader.LoadGameObject("Effects/Special/IonCannonRay_Prefab");
                        _ionRay.transform.parent = transform;
                        // With six rays, 360 / 6 = 60, and subRays runs from 6 down to 1, giving
                        // angles of 360, 300, …, 60 degrees evenly spaced at radius 30.
                        _ionRay.transform.position = GetOffset(transform.position, radius, (360 / sourceSubRays) * subRays).SetY(height);
                        _ionRay.transform.Rotate(90f, 0f, 0f);
                        // New rays are half width with zero length.
                        _ionRay.transform.localScale = (Vector3.one * 0.5f).SetZ(0f);

                        ionRays.Add(_ionRay);
                        timeBetweenRays = sourceTimeBetweenRays;
                        subRays--;

                    }
                }
                allScaled = true;
                Vector3 rayScale;
                foreach (GameObject _ionRay in ionRays)
                {
                    rayScale = _ionRay.transform.localScale;
                    if (rayScale.z < height)
                    {
                        // Each frame the length becomes 0.01 + 1.07 × length (0 → 0.01 → 0.0207
                        // …), growing about 7% per frame until clamped at 500.
                        rayScale.z = 0.01f + (rayScale.z * 1.07f);
                        rayScale.z = Mathf.Min(height, rayScale.z);
                        _ionRay.transform.localScale = rayScale;
                        if (rayScale.z < height)
                        {
                            allScaled = false;
                        }
                        else if (rayScale.z == height)
                        {
                            Scripts.audioManager.PlaySFX3D("Weapons/SoldierWeapon", gameObject, "IonCannonBurst");
                        }
                    }
                }
                // The count check is needed because allScaled is also true before any ray exists.
                if (allScaled && ionRays.Count == sourceSubRays)
                {
                    Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/ElectricityBurstCharge", gameObject, "IonCannonBurst");
                    state = States.Move;
                }
                break;
            case States.Move:
                // Spin speed grows 1% per frame during Move, from 180 up to a cap of 720 degrees
                // per second, and keeps its value in later states.
                startRotation *= 1.01f;
                startRotation = Mathf.Min(720, startRotation);
                allMoved = true;
                Vector3 dir;
                float mag;
                foreach (GameObject _ionRay in ionRays)
                {
                    // The horizontal distance to the centre shrinks by 5% per frame while each ray
                    // keeps its height. The move ends once every ray is within 0.5 units.
                    dir = transform.position.SetY(_ionRay.transform.position.y) - _ionRay.transform.position;
                    mag = dir.magnitude;
                    dir.Normalize();
                    mag *= 0.95f;
                    _ionRay.transform.position = transform.position.SetY(_ionRay.transform.position.y) + (dir * mag);
                    if (mag > 0.5f)
                    {
                        allMoved = false;
                    }
                }
                if (allMoved)
                {
                    state = States.InitialBlast;
                }
                break;
            case States.InitialBlast:
                rayScale = mainRay.transform.localScale;
                if (rayScale.z < height)
                {
                    // Main ray length follows 1 + 1.17 × length (0 → 1 → 2.17 → 3.54 …) until
                    // clamped at 500.
                    rayScale.z = 1f + (rayScale.z * 1.17f);
                    rayScale.z = Mathf.Min(height, rayScale.z);
                    mainRay.transform.localScale = rayScale;
                    // Reaching full length fires the impact. It also sets lightFlash and
                    // blastingSFX, which CleanUp later destroys.
                    if (rayScale.z == height)
                    {
                        core.gameObject.SetEmissionInChildren(true);
                        impact.gameObject.SetEmissionInChildren(true);
                        blast.gameObject.PlayInChildren();

                        AreaDamage a = AreaDamageManager.AddAreaDamage(areaDamageType, blast.transform.position, gameObject, blast.gameObject);
                        a.areaDamageData.delay = 0f;

                        damageActive = true;

                        CameraManager.AddShake(base.gameObject.transform.position, 500f, 3f);

                        lightFlash = LightManager.AddLightFlash("IonCannonImpact", base.gameObject.transform.position);
                        lightFlash.transform.ResetToParent(gameObject);
                        lightFlash.transform.Translate(0f, 6f, 0f);

                        Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/ElectricityBurstExplode", gameObject, "IonCannonBurst");
                        blastingSFX = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/DeathRayLoop", gameObject, "MonsterDeathRayLoop");

                        // The sub-rays are no longer needed once the main beam fires.
                        foreach (GameObject _ionRay in ionRays)
                        {
                            Destroy(_ionRay);
                        }
                        ionRays.Clear();

                        state = States.DoinIt;
                    }
                }
                else
                {
                    foreach (GameObject _ionRay in ionRays)
                    {
                        _ionRay.transform.position = _ionRay.transform.position.SetY(mainRay.transform.position.y - rayScale.z);
                        _ionRay.transform.localScale = _ionRay.transform.localScale.SetZ(height - rayScale.z);
                    }
                }
                break;
            case States.DoinIt:
                // The beam holds for duration seconds (20 by default), adding a light shake every
                // frame.
                duration = Mathf.Max(0, duration - delta);
                if (duration == 0f)
                {
                    state = States.CleanUp;
                }
                CameraManager.AddShake(base.gameObject.transform.position, 100f, 1.0f);
                break;
            // CleanUp runs for a single frame and stops damage before the beam shrinks.
            case States.CleanUp:
                damageActive = false;
                core.gameObject.SetEmissionInChildren(false);
                impact.gameObject.SetEmissionInChildren(false);
                blast.gameObject.StopInChildren();
                lightFlash.Destroy();
                blastingSFX.Destroy();
                state = States.BuildDown;
                break;

            case States.BuildDown:
                rayScale = mainRay.transform.localScale;
                // Width shrinks 5% and length 1% per frame. From 500, length drops to 1 or less
                // after about 619 frames (ln 500 / 0.01005 ≈ 618.4).
                rayScale.x = rayScale.y *= 0.95f;
                rayScale.z *= 0.99f;
                mainRay.transform.localScale = rayScale;

                if (rayScale.z <= 1f)
                {
                    state = States.Remove;
                }
                break;

            case States.Remove:
                Destroy(gameObject);
                break;
        }

        if (damageActive)
        {
            // The damage radius follows the impact particle's visual size on x. Below 0.05 no
            // damage is dealt even when a tick is due.
            damageRadius = impactRenderer.bounds.extents.x;

            damagePer = Mathf.Max(0f, damagePer - delta);

            if (damageRadius >= 0.05f && damagePer == 0f)
            {

                // Each tick deals damagePerSecond × 0.1; for example, 200 per second gives 20 per
                // hit.
                damagePer = sourceDamagePer;

                // The list is reset every tick, so an object can be hit once per tick rather than
                // once per strike.
                damagedObjects.Clear();

                // The sphere is centred at the cannon's position, which sits at the ground height found below.
                colliders = Physics.OverlapSphere(base.transform.position, damageRadius, damageLayerMask);
                GameObject collidesWith, prevObject;
                foreach (Collider collider in colliders)
                {

                    // Colliders are grouped by the object FindTopParentWithTag returns, so several
                    // colliders that map to the same object cause one hit per tick.
                    prevObject = GenericFunctionsScript.FindTopParentWithTag(collider.gameObject, "DamageDynamic");

                    if (damagedObjects.Contains(prevObject))
                    {
                        continue;
                    }

                    collidesWith = collider.gameObject;
                    projectileData.damage = damage * sourceDamagePer;
                    projectileData.lifePercentage = 1f;
                    projectileData.direction = (collidesWith.transform.position - gameObject.transform.position).normalized;
                    projectileData.target = collidesWith;
                    projectileData.sender = LevelAttackManager.attackHolder;

                    // The hit is reported as a success at the struck collider's own position.
                    hitData.result = true;
                    hitData.gameObject = collidesWith;
                    hitData.position = collidesWith.transform.position;

                    ProjectileManager.ProjectileDamage(projectileData, hitData);

                    damagedObjects.Add(prevObject);

                }

            }
        }

        if (target != null)
        {

            Vector3 dir = target.transform.position - transform.position;
            float mag = dir.magnitude;
            dir.Normalize();
            // The cannon moves toward target at speed units per second and stops within 1 unit.
            // Any height change is overwritten by the ground snap below.
            if (mag > 1f)
            {
                transform.position = transform.position + (dir * (speed * delta));
            }
        }

        // The ray starts at y = 300 and reaches 350 units down, so ground between y = -50 and 300
        // is found; on a miss the height is left unchanged.
        rayCastRay = new Ray(transform.position.SetY(300f), Vector3.down);
        hitResult = Physics.Raycast(rayCastRay, out rayCastHit, 350f, layerMask);
        if (hitResult)
        {
            base.transform.position = base.transform.position.SetY(rayCastHit.point.y);
        }

        // Spin uses startRotation as degrees per second in every state.
        transform.Rotate(0f, startRotation * delta, 0f);

    }

    /// <summary>
    /// Returns a point on a horizontal circle around center, measured from +z and offset by this
    /// object's yaw. For example, with yaw 0 and anAngle 90, the angle is -90, giving (center.x -
    /// radius, center.y, center.z).
    /// </summary>
    private Vector3 GetOffset(Vector3 center, float radius, float anAngle)
    {

        float angle = -anAngle + transform.eulerAngles.y;

        Vector3 origin;

        origin.x = center.x + radius * Mathf.Sin(angle * Mathf.PI / 180.0f);
        origin.y = center.y;
        origin.z = center.z + radius * Mathf.Cos(angle * Mathf.PI / 180.0f);

        return origin;

    }

}
