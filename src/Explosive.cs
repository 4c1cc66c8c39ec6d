/*
 * Runs every explosive type from one class, branching on typeSetting. Initialization loads shared
 * settings and sets up flare, rigidbody, throw or wake per type. Each frame mines poll for nearby
 * bodies every fifth frame, while armed mines and TNT count down with a blinking flare. Every path
 * ends in Destroy, which spawns the explosion and area damage and removes the unit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Explosive : Unit
{
public ExplosiveData explosiveData;

private float deltaTime;
private int mod;
private float cos;

private GameObject wakes;

private bool armed;

private GameObject flare;
private ParticleSystemRenderer flareRenderer;
private int flareMod;

/// <summary>
/// CheckOverlap senses only layers 11 and 12.
/// </summary>
private LayerMask layerMask = 1 << 11 | 1 << 12;

/// <summary>
/// While true, any Man character in range counts as an owner overlap and blocks triggering.
/// </summary>
private bool checkForMen = true;

protected override void InitializeSpecific()
{
    explosiveData = new ExplosiveData();
    explosiveData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["ExplosiveSettings"].d[unitData.typeSetting].d, unitData.typeSetting, explosiveData) as ExplosiveData;
    explosiveData.body = GenericFunctionsScript.FindChild(gameObject, unitData.prefab);

    if (unitData.typeSetting == "Mine") {
        flare = GenericFunctionsScript.FindChild(gameObject, "Flare");
        flareRenderer = flare.GetComponent<ParticleSystemRenderer>();
    }

    if (unitData.typeSetting == "RedBarrel") {
        Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
        rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    }

    if (unitData.typeSetting == "TNT") {
        flareRenderer = GenericFunctionsScript.FindChild(gameObject, "Flare").GetComponent<ParticleSystemRenderer>();
        // TNT is thrown at spawn, and its fuse counts down from the first update.
        Throw();
    }

    if (unitData.typeSetting == "Watermine") {
        wakes = Loader.LoadGameObject("Effects/WaterWakesSmall_PS");
        wakes.transform.ResetToParent(gameObject);
    }
}

protected override void UpdateSpecific()
{
    deltaTime = Time.deltaTime;

    // Frame counter: overlap checks run only on every fifth frame, and flare blinking uses it as a
    // clock.
    mod++;

    switch (unitData.typeSetting)
	{
		case "Watermine":
			cos += deltaTime * 5.0f;
			// Bobs the body by a cosine offset added each frame, advancing at 5 radians per
			// second.
			explosiveData.body.transform.position += new Vector3(0, 1, 0) * (Mathf.Cos(cos) * 0.003f); // add to the position, so the push force works

            if (mod % 5 == 0 && CheckOverlap()) {
                wakes.AddComponent<DestroyOnParticlesDone>().Initialize();
                Destroy();
            }

            break;

        case "Mine":
            if (armed == false) {
                if (mod % 5 == 0 && CheckOverlap()) {
                    armed = true;
                    flare.SetActive(true);
                }
            }
            else {
                explosiveData.timeToExplode -= deltaTime;

                // The blink period in frames is the rounded seconds left, at least 1. With 3.4 s
                // left the flare toggles every third frame, and below 1.5 s it stays lit.
                flareMod = Mathf.Max(1, Mathf.RoundToInt(explosiveData.timeToExplode));

                if (flareMod == 1) {
                    flareRenderer.enabled = true;
                }
                else if (mod % flareMod == 0) {
                    flareRenderer.enabled = flareRenderer.enabled == false ? true : false;
                }

                // With the default timeToExplode of -1, an armed mine explodes on the frame after
                // arming.
                if (explosiveData.timeToExplode < 0.0f)
                {
                    Destroy();
                }
            }

            break;

        case "RedBarrel":
        // Red barrels do nothing per frame and explode only through OnCollisionEnter.
        break;

        case "TNT":
            explosiveData.timeToExplode -= deltaTime;

            flareMod = Mathf.Max(1, Mathf.RoundToInt(explosiveData.timeToExplode));

            if (flareMod == 1) {
                flareRenderer.enabled = true;
            }
            else if (mod % flareMod == 0) {
                flareRenderer.enabled = flareRenderer.enabled == false ? true : false;
            }

            if (explosiveData.timeToExplode < 0)
            {
                Destroy();
            }

        break;
	}
}

private bool CheckOverlap() {
    Collider[] overlaps = Physics.OverlapSphere(explosiveData.body.transform.position, explosiveData.rangeToExplode, layerMask);

    // Triggers only when something on the mask is in range and none of it is the owner or, while
    // checkForMen is set, a man.
    if (overlaps.Length > 0 && !OwnerOverlap(overlaps)) {
        return true;
    }
    else {
        return false;
    }
}

private bool OwnerOverlap(Collider[] colliders) {
    List<GameObject> cachedMen = CharacterManager.GetCharacterTypesAsGameObjects(CharacterManager.Types.Man);

    GameObject templateHit;

    foreach (var collider in colliders) {
        // Each collider is resolved to its top parent within its own layer before it is compared
        // with the men and the owner.
        templateHit = GenericFunctionsScript.FindTopParentInCurrentLayer(collider.gameObject, collider.gameObject.layer);

        if (checkForMen && cachedMen.Contains(templateHit) == true) return true;
        if (templateHit == unitData.owner) return true;
    }

    return false;
}

public override void OnCollisionEnter(Collision collision)
{
    // Mines ignore collisions. Other types explode on touching a layer 11 collider.
    if (unitData.typeSetting == "Watermine" || unitData.typeSetting == "Mine") return;

    if (collision.collider.gameObject.layer == 11)
    {
        Destroy();
    }
}

private void Throw()
{
    // Places the body at source plus lookAtDirection, facing back through the source point, then
    // gives it a ballistic velocity toward unitSpawnData.position.
    gameObject.transform.position = unitSpawnData.sourcePosition + unitSpawnData.lookAtDirection;
    gameObject.transform.LookAt(unitSpawnData.sourcePosition - unitSpawnData.lookAtDirection, Vector3.up);

    Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
    rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

    rigidBody.velocity = ProjectileManager.CalculateBallisticVelocity(unitSpawnData.position, transform);

    Vector3 relativePosition = unitSpawnData.position - gameObject.transform.position;
}

public override void Destroy()
{
    Destroy(true, Vector3.up);
}

public override void Destroy(bool anEffect, Vector3 anImpactNormal)
{
    if (unitInUseData.inUse)
    {
        ExitUnit();
    }

    if (unitData.damageEffect)
    {
        unitData.unitDamageEffect.Destroy();
    }

    // In monster missions, the character that last damaged this unit scores it only if it is a
    // monster and monster scoring is enabled.
    if (MissionManager.missionData.type == MissionData.Types.Monster)
    {
        var character = CharacterManager.GetCharacter(lastDamagedBy);

        if (character != null)
        {
            if (character.type == CharacterManager.Types.Monster && MissionManager.missionData.monsterScoreEnabled)
            {
                MissionManager.AddScore(unitData.type, unitData.score, character);
            }
        }
    }

    if (anEffect)
    {
        GameObject explosion = ExplosionManager.AddExplosion(unitData.explosion, transform.position, anImpactNormal);
        // Area damage is credited to the owner and uses explosiveData.damage, which defaults to
        // 10.
        AreaDamage areaDamage = AreaDamageManager.AddAreaDamage("Explosive", gameObject.transform.position, unitData.owner, explosion);
        areaDamage.ResetDamage(explosiveData.damage);
    }

    // The unit is removed from the unit registry before its GameObject is destroyed.
    UnitManager.units.Remove(gameObject);
    UnityEngine.Object.Destroy(gameObject);
}
}
