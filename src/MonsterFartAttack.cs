/*
 * Spawns a "FartExplosion" and matching area damage, owned by the Initialize owner, at every point
 * where this particle system's particles hit another object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterFartAttack : MonoBehaviour {
	
	private ParticleSystem system;
	
	private GameObject owner;
	
	private List<ParticleCollisionEvent> collisionEvents;
	
	public void Initialize(GameObject anOwner)
	{
		system = gameObject.GetComponent<ParticleSystem>();
		owner = anOwner;
	}
	
	private void OnParticleCollision(GameObject anObject)
	{
		collisionEvents = new List<ParticleCollisionEvent>();
		// Fills the new list with this callback's collision events with the hit object and returns
		// their count.
		int amount = ParticlePhysicsExtensions.GetCollisionEvents(system, anObject, collisionEvents);
		for(int i = 0; i < amount; i++)
		{
			GameObject explosion = ExplosionManager.AddExplosion("FartExplosion", collisionEvents[i].intersection, collisionEvents[i].normal);
			AreaDamageManager.AddAreaDamage("FartExplosion", collisionEvents[i].intersection, owner, explosion);
		}
	}
}
