using UnityEngine;

/// <summary>
/// A projectile in flight. Each frame it moves by its velocity and casts a ray over the distance
/// moved, so nothing is skipped at high speed. The first hit gets the damage, the impact, the
/// explosion and the area damage named in its data, and the projectile is removed. It expires when
/// its lifetime runs out.
/// </summary>
public class Projectile : MonoBehaviour
{
	public ProjectileData projectileData;
	internal HitData hitData;
	internal Vector3 velocity;
	internal float age;
	
	// Homing aims at the aimed object, else at the aimed point, else at the nearest target.
	internal GameObject homingTarget;
	internal Vector3 homingPosition;
	internal bool homingPositionSet;
	
	// How many times one frame's cast may pass through the owner's own colliders.
	private int maxPassThrough = 4;
	
	public void Initialize(ProjectileData aProjectileData, HitData aHitData, Vector3 aPosition, float aScale)
	{
		projectileData = aProjectileData;
		hitData = aHitData != null ? aHitData : new HitData();
		
		// Projectiles sit on their own layer, so only attacks aimed at that layer find them.
		gameObject.SetLayerRecursively(LayerMask.NameToLayer("Projectiles"));
		if (gameObject.GetComponent<Collider>() == null)
		{
			SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
			sphereCollider.isTrigger = true;
		}
		
		gameObject.transform.position = aPosition;
		gameObject.transform.localScale *= aScale;
		if (projectileData.direction != Vector3.zero)
		{
			gameObject.transform.rotation = Quaternion.LookRotation(projectileData.direction);
		}
		velocity = projectileData.direction * projectileData.speed;
		
		if (projectileData.turnSpeed > 0)
		{
			homingTarget = hitData.gameObject;
			// AI shooters pass the target's position without a result.
			homingPosition = hitData.position;
			homingPositionSet = hitData.result || hitData.position != Vector3.zero;
			if (homingTarget == null && !homingPositionSet && TargetManager.targets != null)
			{
				// The projectile branch of TargetManager leaves the owner out.
				homingTarget = TargetManager.GetTargetData(gameObject).gameObject;
			}
		}
		
		if (projectileData.sound != "None")
		{
			Scripts.audioManager.PlaySFX3D("Projectiles/" + projectileData.sound, gameObject, projectileData.soundSet);
		}
	}
	
	private void Update()
	{
		if (Data.pause) return;
		
		float deltaTime = Time.deltaTime;
		
		// The lifetime counts from the shot, and ResetLifeTimeOnDistance may have shortened it since.
		age += deltaTime;
		if (age >= projectileData.lifeTime)
		{
			Remove();
			return;
		}
		projectileData.lifePercentage = 1 - age / projectileData.lifeTime;
		
		if (projectileData.turnSpeed > 0) Home(deltaTime);
		if (projectileData.gravity != 0) velocity += Physics.gravity * projectileData.gravity * deltaTime;
		
		Vector3 position = gameObject.transform.position;
		Vector3 move = velocity * deltaTime;
		float distance = move.magnitude;
		if (distance == 0) return;
		
		Vector3 direction = move / distance;
		projectileData.direction = direction;
		
		RaycastHit rayCastHit;
		if (CastMove(position, direction, distance, out rayCastHit))
		{
			Hit(rayCastHit);
			return;
		}
		
		gameObject.transform.position = position + move;
		gameObject.transform.rotation = Quaternion.LookRotation(direction);
	}
	
	/// <summary>
	/// Turns the velocity toward the target, closing the fraction turnSpeed * deltaTime of the gap
	/// each frame at unchanged speed. A lost target leaves the projectile flying straight on.
	/// </summary>
	private void Home(float aDeltaTime)
	{
		Vector3 targetPosition;
		if (homingTarget != null) targetPosition = homingTarget.transform.position;
		else if (homingPositionSet) targetPosition = homingPosition;
		else return;
		
		Vector3 toTarget = (targetPosition - gameObject.transform.position).normalized;
		float speed = velocity.magnitude;
		Vector3 direction = Vector3.Lerp(velocity.normalized, toTarget, projectileData.turnSpeed * aDeltaTime).normalized;
		velocity = direction * speed;
	}
	
	/// <summary>
	/// Casts over this frame's move. The owner's and the sender's own colliders are passed through:
	/// the cast starts again just past them, so a man's bullets leave his own body.
	/// </summary>
	private bool CastMove(Vector3 anOrigin, Vector3 aDirection, float aDistance, out RaycastHit aRayCastHit)
	{
		for (int i = 0; i < maxPassThrough; i++)
		{
			if (!Physics.Raycast(new Ray(anOrigin, aDirection), out aRayCastHit, aDistance, ProjectileManager.projectileLayerMask)) return false;
			
			GameObject hitObject = aRayCastHit.collider.gameObject;
			if (!ProjectileManager.IsPartOf(hitObject, projectileData.owner) && !ProjectileManager.IsPartOf(hitObject, projectileData.sender)) return true;
			
			float step = aRayCastHit.distance + 0.01f;
			anOrigin += aDirection * step;
			aDistance -= step;
			if (aDistance <= 0) break;
		}
		aRayCastHit = new RaycastHit();
		return false;
	}
	
	private void Hit(RaycastHit aRayCastHit)
	{
		HitData impactData = ProjectileManager.RayCastHitToHitData(aRayCastHit);
		gameObject.transform.position = impactData.position;
		
		projectileData.endPosition = impactData.position;
		projectileData.target = impactData.gameObject;
		ProjectileManager.ProjectileDamage(projectileData, impactData);
		
		ImpactManager.AddImpact(projectileData.impact, impactData.position, impactData.normal, impactData.gameObject);
		GameObject explosion = ExplosionManager.AddExplosion(projectileData.explosion, impactData.position, impactData.normal);
		if (projectileData.areaDamage != "None")
		{
			AreaDamageManager.AddAreaDamage(projectileData.areaDamage, impactData.position, projectileData.owner, explosion);
		}
		
		Remove();
	}
	
	/// <summary>
	/// Takes the projectile off the list and destroys it. Trail particles are moved off first, so
	/// they fade out instead of vanishing with it.
	/// </summary>
	public void Remove()
	{
		ProjectileManager.projectiles.Remove(this);
		
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particles)
		{
			if (ps.gameObject == gameObject) continue;
			
			ps.gameObject.transform.parent = EffectManager.effectHolder.transform;
			ps.gameObject.SetEmissionInChildren(false);
			ps.gameObject.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		
		Destroy(gameObject);
	}
}
