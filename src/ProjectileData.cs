using UnityEngine;

/// <summary>
/// One projectile's settings from the shared "Projectiles" data plus its state in flight. It is also
/// the damage packet every Damage method takes: callers build a bare one, set damage, strength,
/// direction, owner and sender, and hand it on, so the defaults of a bare one hurt nobody.
/// </summary>
[System.Serializable]
public class ProjectileData
{
	[Header("Damage")]
	public float damage;
	// Knockback, used by AirDamage and the man's ragdoll.
	public float strength;
	public Vector3 direction;
	// The world point the force is applied at.
	public Vector3 endPosition;
	// The character credited with the damage; sender is the object that fired (a unit, man or monster).
	public GameObject owner;
	public GameObject sender;
	public GameObject target;
	// 1 when fired, falling to 0 as the lifetime runs out.
	public float lifePercentage = 1f;
	
	[Header("Flight")]
	public string prefab = "None";
	public float speed = 100f;
	// Seconds in flight before the projectile expires.
	public float lifeTime = 5f;
	// Multiplier on Physics.gravity; 0 flies straight.
	public float gravity;
	// How fast the projectile turns toward its target; 0 does not home.
	public float turnSpeed;
	
	[Header("Hit")]
	public string impact = "None";
	public string explosion = "None";
	public string areaDamage = "None";
	public string sound = "None";
	public string soundSet = "None";
	
	/// <summary>
	/// The projectile counts its age against lifeTime, so at its speed it expires once it has
	/// travelled aDistance. For example 60 units at speed 120 gives half a second.
	/// </summary>
	public void ResetLifeTimeOnDistance(float aDistance)
	{
		if (speed <= 0) return;
		lifeTime = aDistance / speed;
	}
}
