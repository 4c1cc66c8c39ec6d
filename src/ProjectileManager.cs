using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of live projectiles and the one place damage is routed to whatever was hit.
/// Initialize must run before projectiles are added; until then AddProjectile spawns nothing.
/// </summary>
public static class ProjectileManager
{
	public static GameObject projectileHolder;
	public static List<Projectile> projectiles = new List<Projectile>();
	public static int projectileCounter = 0;
	
	/// <summary>
	/// Everything aim rays and projectiles hit: Default 0, Water 4, Monster 11, Man 12, Buildings 13,
	/// Misc 14, Units 16, Minions 17, Civilians 18 and Crates 20. The layers are given by number,
	/// because MonoBehaviour field initializers read this mask.
	/// </summary>
	public static LayerMask projectileLayerMask = (1 << 0) | (1 << 4) | (1 << 11) | (1 << 12) | (1 << 13) | (1 << 14) | (1 << 16) | (1 << 17) | (1 << 18) | (1 << 20);
	
	public static void Initialize()
	{
		GameObject holder = GameObject.Find("_Projectiles");
		if (holder == null) projectileHolder = new GameObject("_Projectiles");
		else projectileHolder = holder;
		
		projectiles = new List<Projectile>();
		projectileCounter = 0;
	}
	
	/// <summary>
	/// Destroys the projectiles still flying and empties the list. The holder is kept.
	/// </summary>
	public static void Reset()
	{
		foreach (Projectile projectile in projectiles)
		{
			if (projectile != null) MonoBehaviour.Destroy(projectile.gameObject);
		}
		projectiles = new List<Projectile>();
		projectileCounter = 0;
	}
	
	public static ProjectileData AddProjectile(string aType, Vector3 aPosition, Vector3 aDirection, GameObject anOwner, HitData aHitData)
	{
		return AddProjectile(aType, aPosition, aDirection, anOwner, aHitData, 1f);
	}
	
	/// <summary>
	/// Never returns null: callers change the result straight away (sender, damage, lifetime). It is
	/// the data the flying projectile reads, so those changes take effect. "None", an unknown type
	/// or a call before Initialize spawns nothing and returns a bare packet. The sender starts as the
	/// owner; units overwrite it with themselves. aScale scales the projectile object only.
	/// </summary>
	public static ProjectileData AddProjectile(string aType, Vector3 aPosition, Vector3 aDirection, GameObject anOwner, HitData aHitData, float aScale)
	{
		ProjectileData projectileData = new ProjectileData();
		projectileData.owner = anOwner;
		projectileData.sender = anOwner;
		projectileData.direction = aDirection.normalized;
		if (aHitData != null) projectileData.target = aHitData.gameObject;
		
		if (projectileHolder == null || string.IsNullOrEmpty(aType) || aType == "None") return projectileData;
		if (!Data.Shared["Projectiles"].d.ContainsKey(aType))
		{
			Debug.Log("[ProjectileManager] AddProjectile(). No such projectile: " + aType);
			return projectileData;
		}
		projectileData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Projectiles"].d[aType].d, aType, projectileData) as ProjectileData;
		
		GameObject projectileObject = Loader.LoadGameObject("Projectiles/" + projectileData.prefab + "_Prefab");
		if (projectileObject == null) return projectileData;
		
		projectileCounter++;
		projectileObject.transform.parent = projectileHolder.transform;
		Projectile projectile = projectileObject.AddComponent<Projectile>();
		projectile.Initialize(projectileData, aHitData, aPosition, aScale);
		projectiles.Add(projectile);
		
		return projectileData;
	}
	
	/// <summary>
	/// Routes a hit to the damage method of the nearest damageable component at or above the hit
	/// object: Monster, Man, Unit, Crate, Civilian, Minion or Destructible. The nearest one wins, so
	/// a unit standing on a building, or a civilian held by the monster, takes the hit itself. The
	/// owner's own parts are never damaged. Nothing happens for ground, water or a missing object.
	/// Dynamic units and destructibles hit with strength are launched through AirDamage; animals
	/// react only to AirDamage.
	/// </summary>
	public static void ProjectileDamage(ProjectileData aProjectileData, HitData aHitData)
	{
		GameObject hitObject = aHitData.gameObject != null ? aHitData.gameObject : aProjectileData.target;
		if (hitObject == null) return;
		if (IsPartOf(hitObject, aProjectileData.owner)) return;
		
		aProjectileData.endPosition = aHitData.result ? aHitData.position : hitObject.transform.position;
		if (aProjectileData.target == null) aProjectileData.target = hitObject;
		if (aProjectileData.direction == Vector3.zero && aProjectileData.sender != null)
		{
			aProjectileData.direction = (hitObject.transform.position - aProjectileData.sender.transform.position).normalized;
		}
		
		Transform current = hitObject.transform;
		while (current != null)
		{
			GameObject currentObject = current.gameObject;
			
			Monster monster = currentObject.GetComponent<Monster>();
			if (monster != null)
			{
				// The body part is passed on, so that part flashes.
				monster.Damage(hitObject, aProjectileData);
				return;
			}
			Man man = currentObject.GetComponent<Man>();
			if (man != null)
			{
				man.Damage(aProjectileData);
				return;
			}
			Unit unit = currentObject.GetComponent<Unit>();
			if (unit != null)
			{
				if (unit.unitData.dynamic && aProjectileData.strength > 0) unit.AirDamage(aProjectileData);
				else unit.Damage(aProjectileData);
				return;
			}
			Crate crate = currentObject.GetComponent<Crate>();
			if (crate != null)
			{
				// The crate tells a parachute hit from a box hit by the hit object.
				crate.Damage(aProjectileData, aHitData);
				return;
			}
			Civilian civilian = currentObject.GetComponent<Civilian>();
			if (civilian != null)
			{
				civilian.Damage(aProjectileData);
				return;
			}
			Minion minion = currentObject.GetComponent<Minion>();
			if (minion != null)
			{
				minion.Damage(aProjectileData);
				return;
			}
			Destructible destructible = currentObject.GetComponent<Destructible>();
			if (destructible != null)
			{
				// An unknown destructible type has no data and takes no damage.
				if (destructible.destructibleData == null) return;
				if (destructible is Animal || (destructible.destructibleData.dynamic && aProjectileData.strength > 0)) destructible.AirDamage(aProjectileData);
				else destructible.Damage(aProjectileData);
				return;
			}
			current = current.parent;
		}
	}
	
	public static HitData RayCastHitToHitData(RaycastHit aRayCastHit)
	{
		HitData hitData = new HitData();
		hitData.result = true;
		hitData.position = aRayCastHit.point;
		hitData.normal = aRayCastHit.normal;
		hitData.distance = aRayCastHit.distance;
		hitData.gameObject = aRayCastHit.collider.gameObject;
		return hitData;
	}
	
	/// <summary>
	/// The direction bent by a random offset of up to aSpread; 0.6 gives a wide cone.
	/// </summary>
	public static Vector3 SpreadDirection(Vector3 aDirection, float aSpread)
	{
		return (aDirection.normalized + Random.insideUnitSphere * aSpread).normalized;
	}
	
	/// <summary>
	/// Launch velocity at 45 degrees that lands an object thrown from aSource's position on aTarget.
	/// At 45 degrees the climb equals the level distance d, and the path y = x - g x^2 / v^2 passes
	/// through the target at height h when v^2 = g d^2 / (d - h). For example 20 units away on level
	/// ground gives about 14 units per second. A target at or above the 45 degree line is out of
	/// reach, and the throw then falls short toward it.
	/// </summary>
	public static Vector3 CalculateBallisticVelocity(Vector3 aTarget, Transform aSource)
	{
		Vector3 direction = aTarget - aSource.position;
		float height = direction.y;
		direction.y = 0;
		float distance = direction.magnitude;
		direction.y = distance;
		float drop = Mathf.Max(0.5f, distance - height);
		float velocity = Mathf.Sqrt(Physics.gravity.magnitude * distance * distance / drop);
		return velocity * direction.normalized;
	}
	
	/// <summary>
	/// True when anObject is aRoot or lies below it, so a character's own colliders count as the character.
	/// </summary>
	internal static bool IsPartOf(GameObject anObject, GameObject aRoot)
	{
		if (anObject == null || aRoot == null) return false;
		Transform current = anObject.transform;
		while (current != null)
		{
			if (current.gameObject == aRoot) return true;
			current = current.parent;
		}
		return false;
	}
}
