/*
 * Death ray state plus a helper that deals radius damage. AreaDamage damages every collider on
 * layers 14 and 18 within 15 units, reusing one ProjectileData owned by the monster set in
 * Initialize. Destroy removes the sound, effects and flashes.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterDeathRayData : MonsterSpecialAttackData
{
    public bool deathRayActive;
    LayerMask layerMask = (1 << 14) | (1 << 18);
    public SFX3DData soundData;
    public GameObject effect;
    public GameObject burst, impact, core, decal, burn;
    public LightFlash burstFlash, impactFlash;
    public float damagePerFrame = 1f;
    public Vector3 previousHitPosition = Vector3.zero;
    public int holdDecal = 1;

    ProjectileData projectileData = new ProjectileData();
    HitData hitData = new HitData();

    /// <summary>
    /// Must run before AreaDamage so damage is credited to the owner.
    /// </summary>
    public void Initialize(GameObject anOwner)
    {
        projectileData = new ProjectileData();
        projectileData.sender = projectileData.owner = anOwner;

        hitData = new HitData();
    }

    /// <summary>
    /// Each target gets the same damage, with the direction from the center to the target, through
    /// the shared projectile and hit objects.
    /// </summary>
    public void AreaDamage(Vector3 aPosition, float aDamage)
    {
        projectileData.damage = aDamage;

        Collider[] colliders = Physics.OverlapSphere(aPosition, 15, layerMask);

        if(colliders.Length >= 1)
        {
            foreach(Collider target in colliders)
            {
                projectileData.direction = (target.transform.position - aPosition).normalized;
                projectileData.target = target.gameObject;
                hitData.gameObject = target.gameObject;

                ProjectileManager.ProjectileDamage(projectileData, hitData);
            }
        }
    }

    public void Destroy()
    {
        if(soundData != null)
        {
            soundData.Destroy();
        }

        // The burst and impact objects and both flashes are removed only when the main effect
        // exists.
        if(effect)
        {
            GameObject.Destroy(effect);
            GameObject.Destroy(burst);
            GameObject.Destroy(impact);
            burstFlash.Destroy();
            impactFlash.Destroy();
        }
    }
}
