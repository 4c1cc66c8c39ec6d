/*
 * Makes animal props react to the player with sound and physics. Update restores the normal
 * materials once a hit ends, and when a man is near it now and then plays the animal's idle sound.
 * AirDamage turns the animal into a physics body, knocks it away and plays its hit sound. Both
 * sound names come from the type read in InitializeSpecific, so that must run before any sound
 * plays.
 */
using UnityEngine;
using System;

public class Animal : Destructible
{
    public string animalType = string.Empty;
    /// <summary>
    /// Counts down to zero; a nag sound can only start at zero, and the timer goes back to
    /// sourceNagSoundTimer (3 seconds) after each one.
    /// </summary>
    private float nagSoundTimer;
    private float sourceNagSoundTimer = 3f;

    SFX3DData nagSoundData = new SFX3DData();
    SFX3DData hitSoundData = new SFX3DData();


    public override bool InitializeSpecific()
    {
        // Drops the first four characters of the type to form the sound name; a 10-character type
        // leaves its last 6. A type shorter than four characters throws here.
        animalType = destructibleData.type.Substring(4, destructibleData.type.Length - 4);
        nagSoundTimer = sourceNagSoundTimer;

        // False marks the animal as not a house, so Initialize picks the Misc hit materials for
        // it.
        return false;
    }

    public override void Update()
    {
        if (Data.pause) { return; }

        if (hitDuration > 0)
        {
            hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime);
        }

        if (hitDuration == 0 && this.meshRenderer.sharedMaterials != source)
        {
            // Return to normal
            this.meshRenderer.sharedMaterials = source;
        }

        Man man = CharacterManager.GetClosestMan(this.gameObject.transform.position);
        if (man == null) { return; }

        nagSoundTimer = Mathf.Max(0f, nagSoundTimer - Time.deltaTime);
        float sqrDistance = (man.transform.position - this.gameObject.transform.position).sqrMagnitude;
        // Fires within 10 units (squared distance 100) and after the cooldown, with a 1 in 149
        // chance per frame because the integer Range excludes 150.
        if (sqrDistance <= 100f && nagSoundTimer == 0f && UnityEngine.Random.Range(1, 150) == 1)
        {
            // The previous nag sound is stopped so at most one plays at a time.
            if (nagSoundData != null)
                nagSoundData.Destroy();
            nagSoundData = Scripts.audioManager.PlaySFX3D("Misc/" + animalType, gameObject, "Small");
            nagSoundTimer = sourceNagSoundTimer;
        }
    }

    public override void Damage(ProjectileData aProjectileData)
    {
        Damage(aProjectileData, false);
    }

    public override void Damage(ProjectileData aProjectileData, bool aState)
    {
    }

    public override void DamageChildren(ProjectileData aProjectileData) { }

    public override void AirDamage(ProjectileData aProjectileData)
    {
        Rigidbody rigidBody = this.gameObject.GetComponent<Rigidbody>();
        if (rigidBody == null)
        {
            rigidBody = this.gameObject.AddComponent<Rigidbody>();
            Vector3 scale = this.gameObject.GetComponent<Renderer>().bounds.size;
            // Mass is ten times the bounds volume, capped at 1.5; bounds of 0.5 on each side give
            // 0.125 × 10 = 1.25.
            rigidBody.mass = Mathf.Min(1.5f, scale.x * scale.y * scale.z * 10);

            // rigidbody requires convex mesh colliders for use with native triggers
            MeshCollider meshCollider = this.gameObject.GetComponent<MeshCollider>();
            if (meshCollider != null)
            {
                meshCollider.convex = true;
            }
        }

        Vector3 forceDirection = new Vector3(0, 3, 0);
        forceDirection += aProjectileData.direction;
        // Force grows with mass, so every animal gets the same upward-biased acceleration for a
        // given strength; the direction is the projectile's plus 3 upward.
        forceDirection *= aProjectileData.strength * rigidBody.mass * 100;
        rigidBody.AddForceAtPosition(forceDirection, aProjectileData.endPosition);

        // set up sounds so can kill them if destroyd
        if (hitSoundData != null)
            hitSoundData.Destroy();
        // Both earlier sounds are stopped first, so the idle call never overlaps the hit sound.
        if (nagSoundData != null)
            nagSoundData.Destroy();
        hitSoundData = Scripts.audioManager.PlaySFX3D("Misc/" + animalType + "Hit", gameObject, "Medium");
        if (hitSoundData != null)
        {
            hitSoundData.audioSource.volume = 1.0f;
        }
    }

    public override void OnTriggerEnter(Collider collider)
    {
        // Entered water, play splash
        if (collider.gameObject.name.IndexOf("Water") != -1)
        {
            // Uses the point on the water's bounds closest to the animal's pivot, not to its
            // renderer centre.
            Vector3 position = collider.ClosestPointOnBounds(this.gameObject.transform.position);
            EffectManager.AddEffect("Effects/WaterSplashSmall_PS", position.Flatten());
            Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", gameObject, "Small");
        }
    }
}
