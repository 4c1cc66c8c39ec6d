using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damage over a sphere, made by AreaDamageManager. After areaDamageData.delay it hits everything
/// in its radius for areaDamageData.duration, each victim once. While the effect plays, the sphere
/// follows the effect's position and rendered half-width, so it grows and shrinks with the visual;
/// without an effect, or once it is done, areaDamageData.radius around the start point is used.
/// </summary>
public class AreaDamage : MonoBehaviour
{
	public AreaDamageData areaDamageData;
	
	internal GameObject owner;
	internal GameObject effect;
	internal Renderer effectRenderer;
	
	// Monster, Man, Buildings, Misc, Units, Minions and Civilians, as the ion cannon damages.
	internal LayerMask layerMask = 489472;
	internal List<GameObject> damagedObjects = new List<GameObject>();
	internal float timer;
	
	public void Initialize(AreaDamageData anAreaDamageData, GameObject anOwner, GameObject anEffect)
	{
		areaDamageData = anAreaDamageData;
		owner = anOwner;
		effect = anEffect;
		if (anEffect != null) effectRenderer = anEffect.GetComponent<Renderer>();
	}
	
	/// <summary>
	/// Replaces the damage; a later call overrides an earlier one.
	/// </summary>
	public void ResetDamage(float aDamage)
	{
		areaDamageData.damage = aDamage;
	}
	
	public void ExcludeLayer(int aLayer)
	{
		layerMask &= ~(1 << aLayer);
	}
	
	/// <summary>
	/// Only the given layers are hit from now on.
	/// </summary>
	public void SetLayerMask(List<int> aLayers)
	{
		int mask = 0;
		foreach (int layer in aLayers)
		{
			mask |= 1 << layer;
		}
		layerMask = mask;
	}
	
	private void Update()
	{
		if (Data.pause) return;
		
		float deltaTime = Time.deltaTime;
		
		// Once the effect has gone back to the pool it is let go, so a reuse elsewhere is not followed.
		if (effect != null && !effect.activeInHierarchy) effect = null;
		
		if (areaDamageData.delay > 0)
		{
			areaDamageData.delay = Mathf.Max(0, areaDamageData.delay - deltaTime);
			return;
		}
		
		Vector3 center = effect != null ? effect.transform.position : gameObject.transform.position;
		float radius = effect != null && effectRenderer != null ? effectRenderer.bounds.extents.x : areaDamageData.radius;
		if (radius >= 0.05f) DamageInRadius(center, radius);
		
		timer += deltaTime;
		if (timer >= areaDamageData.duration) Destroy(gameObject);
	}
	
	private void DamageInRadius(Vector3 aCenter, float aRadius)
	{
		Collider[] colliders = Physics.OverlapSphere(aCenter, aRadius, layerMask);
		foreach (Collider collider in colliders)
		{
			GameObject colliderObject = collider.gameObject;
			// Monster.Damage has no check of its own, so the owner is left out here.
			if (ProjectileManager.IsPartOf(colliderObject, owner)) continue;
			
			// Projectiles caught in the area are zapped, unless the owner fired them.
			Projectile projectile = colliderObject.GetComponentInParent<Projectile>();
			if (projectile != null)
			{
				if (projectile.projectileData.owner != owner) projectile.Remove();
				continue;
			}
			
			GameObject victim = GetVictim(colliderObject);
			if (victim == null || damagedObjects.Contains(victim)) continue;
			damagedObjects.Add(victim);
			
			if (areaDamageData.emp)
			{
				Unit unit = victim.GetComponent<Unit>();
				if (unit != null) unit.AddEMPEffect();
			}
			
			// A fresh packet per victim, since a man keeps the last one for his ragdoll.
			ProjectileData projectileData = new ProjectileData();
			projectileData.owner = owner;
			projectileData.sender = owner;
			projectileData.damage = areaDamageData.damage;
			projectileData.strength = areaDamageData.strength;
			projectileData.direction = (colliderObject.transform.position - aCenter).normalized;
			projectileData.target = colliderObject;
			projectileData.endPosition = collider.ClosestPointOnBounds(aCenter);
			
			HitData hitData = new HitData();
			hitData.result = true;
			hitData.gameObject = colliderObject;
			hitData.position = projectileData.endPosition;
			hitData.normal = -projectileData.direction;
			hitData.distance = Vector3.Distance(aCenter, projectileData.endPosition);
			
			ProjectileManager.ProjectileDamage(projectileData, hitData);
		}
	}
	
	/// <summary>
	/// The nearest DamageDynamic object at or above the collider stands for the whole victim, so a
	/// victim with several colliders is hit once. Colliders of untagged objects, such as the ground,
	/// give null.
	/// </summary>
	private GameObject GetVictim(GameObject anObject)
	{
		Transform current = anObject.transform;
		while (current != null)
		{
			if (current.gameObject.tag == "DamageDynamic") return current.gameObject;
			current = current.parent;
		}
		return null;
	}
}
