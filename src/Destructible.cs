/*
 * Turns a scene object into a damageable prop whose stats come from the shared Destructibles
 * table. Initialize must run first: it loads the data, registers the object with
 * DestructibleManager and builds the hit materials. Damage and AirDamage both lower health, pass a
 * tenth of the damage to nested destructibles and units, and flash the hit materials for a few
 * frames until Update restores them; AirDamage also adds a rigidbody and launches the object. At
 * zero health DestroyDestructible swaps in a destroyed version, drops pickups, awards monster
 * score and removes the object.
 */
using UnityEngine;
using System;

public class Destructible : MonoBehaviour
{
    public DestructibleData destructibleData;
    /// <summary>
    /// The original materials; hit is a parallel array of the same length holding each slot's
    /// replacement.
    /// </summary>
    internal Material[] source;
    internal Material[] hit;
    internal Renderer meshRenderer;
    internal bool hitMaterialsOn;
    /// <summary>
    /// Seconds left to show the hit materials, set to hitFrames frame times; at 60 fps that is 4 ×
    /// 0.0167 ≈ 0.067 seconds.
    /// </summary>
    internal float hitDuration;
    internal float damageChildrenMultiplier = 0.1f;
    internal int hitFrames = 4;
    /// <summary>
    /// Set only by AirDamage, so the collision effects run only after the object has been launched.
    /// </summary>
    internal Rigidbody rigidBody;

    internal GameObject lastDamagedBy;

    public float[] Initialize()
    {
        // The table key is the name up to the first underscore; a name without one is used whole.
        string destructibleType = gameObject.name.Split('_')[0];

        gameObject.SetLayerRecursively(LayerMask.NameToLayer("Misc"));
        gameObject.tag = "DamageDynamic";

        if (Data.Shared["Destructibles"].d.ContainsKey(destructibleType) == false)
        {
			Debug.Log("No such Destructible: " + destructibleType);
			// An unknown type returns zeros for health, score and house flag and skips
			// registration and materials, which leaves meshRenderer null.
			return new float[3];
        }

        this.destructibleData = new DestructibleData();
		this.destructibleData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Destructibles"].d[destructibleType].d, destructibleType, destructibleData) as DestructibleData;

        this.destructibleData.type = destructibleType;

		// maxHealth keeps the starting value while health is reduced.
		this.destructibleData.maxHealth = this.destructibleData.health;

        // Subclasses return true for a building, which selects the building hit materials.
        bool isHouse = InitializeSpecific();
        DestructibleManager.destructibles.Add(gameObject);
        InitializeMaterials(isHouse);
        //play sound for tardis if tardis phonebooth
        if(gameObject.name == "MiscPhoneBoothWho_Prefab")
            Scripts.audioManager.PlaySFX3D("Misc/Tardis", gameObject, "Tardis");

        //add skybooster component if skybooster at night
        else if (gameObject.name == "MiscSkyBoosterLight" && (AmbientManager.GetAmbientStyle(MissionManager.missionData.ambient)["Day"].b == false) )
            gameObject.AddComponent<Skybooster>();
        
        InitializeShadows();

		float[] output = new float[3];
		output[0] = destructibleData.health;
		output[1] = destructibleData.score;
        // The house flag is returned as 1 or 0 so all three values fit one float array.
        output[2] = Convert.ToSingle(isHouse);
		return output;
    }

    public virtual bool InitializeSpecific() { return false; }

    public virtual void InitializeMaterials(bool aBuilding)
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        source = this.meshRenderer.sharedMaterials;
        hit = new Material[source.Length];
        Material loadedMaterial;
        // Starts at -1 and is incremented first in each loop, so it always matches the current
        // material's index.
        int i = -1;
        if (aBuilding)
        {
            foreach(Material mat in source)
            {
                i++;
                // For buildings only materials whose name contains Buildings_Material get a hit
                // version, and that load has no null fallback.
                if (mat.name.Contains("Buildings_Material"))
                {
                    hit[i] = Loader.LoadMaterial("Buildings/" + mat.name.Split('_')[0] + "Hit_Material");
                }
                else
                {
                    hit[i] = mat;
                }
            }
        }
        else
        {
            foreach (Material mat in source)
            {
                i++;
                loadedMaterial = Loader.LoadMaterial("Misc/" + mat.name.Split('_')[0] + "Hit_Material");
                // Props without a Misc hit material keep the original in that slot, so the slot
                // does not flash.
                if (loadedMaterial != null)
                {
                    hit[i] = loadedMaterial;
                }
                else
                {
                    hit[i] = mat;
                }
            }
        }
    }

    public virtual void InitializeShadows()
    {
        // Shadows are cast and received only above the Very_Low setting.
        bool on = ProfileManager.settingsData.graphicsSettings.shadows > SettingsData.GraphicsData.Shadows.Very_Low;
        this.meshRenderer.receiveShadows = on;
        this.meshRenderer.shadowCastingMode = on ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public virtual void Update()
    {
        if (hitMaterialsOn)
        {
            hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime);
            if (hitDuration == 0)
            {
                // The null check covers objects whose Initialize stopped early and never set
                // meshRenderer.
                if (this.meshRenderer != null)
                {
                    this.meshRenderer.sharedMaterials = source;
                }
                hitMaterialsOn = false;
            }

        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Entered water, play splash
        if (collider.gameObject.name.IndexOf("Water") != -1)
        {
            Vector3 position = collider.ClosestPointOnBounds(this.gameObject.GetComponent<MeshRenderer>().bounds.center);
            EffectManager.AddEffect("Effects/WaterSplashSmall_PS", position.Flatten());
            Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", gameObject, "Medium");
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        if (rigidBody == null) { return; }
        if (collision.contacts.Length > 0)
        {
            // Contacts must move at 0.5 or more on entry, or 0.9 while staying, to make a bounce
            // sound and smoke, so slow or resting contacts stay silent.
            if (rigidBody.GetPointVelocity(collision.contacts[0].point).magnitude >= 0.5f)
            {
                // Collisions with layer 16 make no effect.
                if (collision.gameObject.layer == 16) { return; }

                // The integer Range excludes 5, so one of four bounce sounds is picked.
                Scripts.audioManager.PlaySFX3D("Effects/ObjectBounce" + UnityEngine.Random.Range(1, 5), gameObject, "Medium");
                Vector3 pos = collision.contacts[0].point + new Vector3(0, 0.1f, 0);
                EffectManager.AddEffect("Effects/ManLandSmoke_PS", pos);
            }
        }
    }

    public virtual void OnCollisionStay(Collision collision)
    {
        if (rigidBody == null) { return; }
        if (collision.contacts.Length > 0)
        {
            if (rigidBody.GetPointVelocity(collision.contacts[0].point).magnitude >= 0.9f)
            {
                if (collision.gameObject.layer == 16) { return; }

                Scripts.audioManager.PlaySFX3D("Effects/ObjectBounce" + UnityEngine.Random.Range(1, 5), gameObject, "Medium");
                Vector3 pos = collision.contacts[0].point + new Vector3(0, 0.1f, 0);
                EffectManager.AddEffect("Effects/ManLandSmoke_PS", pos);
            }
        }
    }

    public virtual void Damage(ProjectileData aProjectileData)
    {
        Damage(aProjectileData, false);
    }

    public virtual void Damage(ProjectileData aProjectileData, bool aState)
    {
        // An object already marked for destruction ignores further hits, so it is destroyed only
        // once.
        if (destructibleData.taggedForDestruction) { return; }

        float damageAmount = aProjectileData.damage;

        // Children are damaged before this object's own health changes, each with a tenth of the
        // damage.
        DamageChildren(aProjectileData);

        lastDamagedBy = aProjectileData.owner;

        // Damage is capped at the remaining health: health 30 hit for 50 loses 30, ends at exactly
        // 0, and only 30 is reported to the mission.
        if (damageAmount >= destructibleData.health)
        {
            damageAmount = destructibleData.health;
        }

        destructibleData.health -= damageAmount;

        // aState is true when the hit came through a parent's DamageChildren; then the mission's
        // misc health is not updated.
        if (!aState)
        {
            MissionManager.UpdateMiscHealth(damageAmount);
        }

        //material swap
        this.meshRenderer.sharedMaterials = hit;
        hitMaterialsOn = true;
        hitDuration = Time.deltaTime * hitFrames;

        if (destructibleData.health <= 0)
        {
            destructibleData.taggedForDestruction = true;
            DestroyDestructible();
        }
    }

    public virtual void DamageChildren(ProjectileData aProjectileData)
    {
        DamageChildren(aProjectileData, false);
    }

    public virtual void DamageChildren(ProjectileData aProjectileData, bool useAirDamage)
    {
        // A new copy leaves the caller's ProjectileData unchanged; with the 0.1 multiplier a
        // 50-damage hit passes 5 to each child.
        ProjectileData projectileData = new ProjectileData();

        projectileData.owner = aProjectileData.owner;
        projectileData.sender = aProjectileData.sender;
        projectileData.strength = aProjectileData.strength;
        projectileData.direction = aProjectileData.direction;
        projectileData.damage = aProjectileData.damage;
        projectileData.damage *= damageChildrenMultiplier;

        // GetComponentsInChildren includes this object's own Destructible, which is skipped.
        Destructible[] destructibles = gameObject.GetComponentsInChildren<Destructible>();
        foreach (Destructible destructible in destructibles)
        {
            if (destructible == this) { continue; }
            if (useAirDamage)
            {
                destructible.AirDamage(projectileData);
            }
            else
            {
                destructible.Damage(projectileData, true);
            }
        }

        Unit[] units = gameObject.GetComponentsInChildren<Unit>();
        foreach (Unit unit in units)
        {
            // Units get air damage only if dynamic; the rest take normal damage even in air mode.
            if (useAirDamage && unit.unitData.dynamic)
            {
                unit.AirDamage(projectileData);
            }
            else
            {
                unit.Damage(projectileData);
            }
        }
    }

    public virtual void AirDamage(ProjectileData aProjectileData)
    {
        // The rigidbody is added on the first air hit and reused after that.
        rigidBody = gameObject.GetComponent<Rigidbody>();
        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody>();
            Vector3 scale = this.gameObject.GetComponent<Renderer>().bounds.size;
            // Mass is ten times the bounds volume, capped at 30; a 2 × 1 × 1 prop gets 20.
            rigidBody.mass = Mathf.Min(30, scale.x * scale.y * scale.z * 10);

            // rigidbody requires convex mesh colliders for use with native triggers
            MeshCollider[] colliders = gameObject.GetComponentsInChildren<MeshCollider>();
            foreach (MeshCollider collider in colliders)
            {
                if (collider != null && collider.convex == false)
                {
                    collider.convex = true;
                }
            }
        }

        Vector3 forceDirection = new Vector3(0, 3, 0);
        forceDirection += aProjectileData.direction;
        // Force is proportional to mass, so objects below the cap get the same acceleration; the
        // direction is the projectile's plus 3 upward.
        forceDirection *= aProjectileData.strength * rigidBody.mass * 20;
        rigidBody.AddForceAtPosition(forceDirection, aProjectileData.endPosition);

        meshRenderer.sharedMaterials = hit;
        hitMaterialsOn = true;
        hitDuration = Time.deltaTime * hitFrames;

        // An object already marked for destruction is still pushed and flashed, but no more damage
        // is counted.
        if (destructibleData.taggedForDestruction) { return; }

        float damageAmount = aProjectileData.damage;
        damageAmount = Mathf.Min(damageAmount, destructibleData.health);
        // Unlike Damage, the mission total is updated before the children are damaged.
        MissionManager.UpdateMiscHealth(damageAmount);

        DamageChildren(aProjectileData);

        destructibleData.health -= damageAmount;
        lastDamagedBy = aProjectileData.owner;

        if (destructibleData.health <= 0)
        {
            destructibleData.taggedForDestruction = true;
            if (CharacterManager.IsMan(aProjectileData.owner))
            {
                DestroyDestructible();
            }
            else
            {
                // When the owner is not a man, destruction waits 1.1 to 1.4 seconds, since
                // Range(1, 5) gives 1 to 4 tenths, so the object stays in flight meanwhile.
                Invoke("DestroyDestructible", 1f + UnityEngine.Random.Range(1, 5) * 0.1f);
            }
        }
        else if (GameData.manOrMonster == "Man")
        {
            Scripts.audioManager.PlaySFX3D("Effects/Swish" + UnityEngine.Random.Range(1, 5), gameObject, "DestructibleSwish");
        }
    }

    public virtual void DestroyDestructible()
    {
        // The replacement object returned here carries the sounds below, because this object is
        // destroyed at the end.
        GameObject destructedObject = DestructionManager.AddDestruction(gameObject);

        // Pickups drop unless this is a Monster mission or pickups are turned off; their spread
        // uses the collider's extents.
        if(MissionManager.missionData.type != MissionData.Types.Monster && MissionManager.missionData.allowPickups)
        {
            Collider collider = gameObject.GetComponent<Collider>();
            if (collider == null)
            {
                Debug.LogError("[Destructible] DestroyDestructible(). THERE IS NO COLLIDER! THIS MEANS A COLLIDER HAS NOT BEEN SETUP IN THE PREFAB! GameObject was " + gameObject.name + ". Data type was " + destructibleData.type);
                // Returning here skips scoring, unregistering and destroying, so the object stays
                // in the scene.
                return;
            }
            PickUpManager.AddPickUps(gameObject.transform.position, destructibleData.pickUps, collider.bounds.extents.magnitude);
        }

        if (MissionManager.missionData.monsterScoreEnabled && lastDamagedBy != null)
        {
            CharacterData character = CharacterManager.GetCharacter(lastDamagedBy);
            if (character != null && character.type == CharacterManager.Types.Monster)
            {
                MissionManager.AddScore(destructibleData.type, destructibleData.score, CharacterManager.GetCharacter(lastDamagedBy));
            }
        }

        if (GameData.manOrMonster == "Man")
        {
            Scripts.audioManager.PlaySFX3D("Effects/ObjectDissolve" + UnityEngine.Random.Range(1, 5), destructedObject, "DestructibleDissolve");
            Scripts.audioManager.PlaySFX3D("Effects/Explosion2", destructedObject, "DestructibleExplode");
        }

        // Unregistering before Destroy keeps destroyed objects out of the manager's list.
        DestructibleManager.destructibles.Remove(gameObject);
        Destroy(gameObject);
    }
}
