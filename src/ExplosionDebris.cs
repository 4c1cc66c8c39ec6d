using UnityEngine;

/// <summary>
/// A chunk thrown out of a blast. The object has no mesh of its own: it carries a trail effect and
/// flies up and out under gravity until it lands or its time runs out. Larger chunks (localScale)
/// fly faster. It deals no damage.
/// </summary>
public class ExplosionDebris : MonoBehaviour
{
	public float lifeTime = 2.5f;
	public float minSpeed = 15f;
	public float maxSpeed = 30f;
	// The up bias added to the random direction before normalizing, as for gibs.
	public float upMultiplier = 1.5f;
	
	private GameObject trail;
	private Vector3 velocity;
	private LayerMask layerMask = (1 << 0) | (1 << 4) | (1 << 13);
	
	/// <summary>
	/// aType picks the trail, "Airstrike" giving "Effects/Special/AirstrikeDebrisTrail_PS".
	/// </summary>
	public void Initialize(string aType)
	{
		gameObject.transform.parent = EffectManager.debrisHolder.transform;
		gameObject.layer = LayerMask.NameToLayer("Debris");
		
		trail = PoolManager.GetObjectFromPool("Effects/Special/", aType + "DebrisTrail_PS", true);
		trail.transform.ResetToParent(gameObject);
		
		Vector3 direction = Random.onUnitSphere.AbsY();
		direction += Vector3.up * upMultiplier;
		direction.Normalize();
		velocity = direction * Random.Range(minSpeed, maxSpeed) * gameObject.transform.localScale.x;
	}
	
	private void Update()
	{
		if (Data.pause) return;
		
		float deltaTime = Time.deltaTime;
		lifeTime -= deltaTime;
		
		velocity += Physics.gravity * deltaTime;
		Vector3 move = velocity * deltaTime;
		float distance = move.magnitude;
		
		// Landing on the ground, water or a building ends the flight at the contact point.
		RaycastHit rayCastHit;
		if (distance > 0 && Physics.Raycast(new Ray(gameObject.transform.position, move / distance), out rayCastHit, distance, layerMask))
		{
			gameObject.transform.position = rayCastHit.point;
			Remove();
			return;
		}
		
		gameObject.transform.position += move;
		if (lifeTime <= 0 || gameObject.transform.position.y <= 0) Remove();
	}
	
	/// <summary>
	/// The trail is moved off and stops emitting, so its particles fade out before it is pooled.
	/// </summary>
	private void Remove()
	{
		if (trail != null)
		{
			trail.transform.parent = EffectManager.effectHolder.transform;
			trail.SetEmissionInChildren(false);
			trail.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		Destroy(gameObject);
	}
}
