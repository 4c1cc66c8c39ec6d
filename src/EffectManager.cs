/*
 * Spawns short-lived effects. Each one is parented under the shared "_Effects" holder and given a
 * DestroyOnParticlesDone, so it returns to the pool once its particles die out. Initialize must
 * run before any other call, because the holders are found or created there. AddGib also launches
 * a physics gib, with a pooled trail and a staggered DestroyEffect countdown.
 */
using UnityEngine;

public static class EffectManager {

	public static GameObject effectHolder;
	public static GameObject debrisHolder;
	
	public static void Initialize() {
		GameObject holder = GameObject.Find("_Effects");
		if(holder == null) effectHolder = new GameObject("_Effects");
		else effectHolder = holder;
		
		GameObject debris = GameObject.Find("_Debris");
		if(debris == null) debrisHolder = new GameObject("_Debris");
		else debrisHolder = debris;
	}
	
	public static GameObject AddEffect(string aPath, Vector3 aPosition) {
		return AddEffect(aPath, aPosition, Vector3.up);
	}

	public static GameObject AddEffect(string aPath, Vector3 aPosition, Vector3 aDirection) {
		
		GameObject effect;
		
		string[] pathArray = aPath.Split('/');
		// Paths with more than two segments, such as "Effects/Special/AirstrikeBurst_PS", go
		// through Loader. A two-segment path such as "Effects/Name" is pooled from the folder
		// "Effects/". A path with no slash fails on pathArray[1].
		if(pathArray.Length > 2) effect = Loader.LoadGameObject(aPath);
		else effect = PoolManager.GetObjectFromPool(pathArray[0] + "/", pathArray[1], true);
		
		effect.transform.parent = effectHolder.transform;
		effect.transform.position = aPosition;
		effect.transform.rotation.SetLookRotation(aDirection);
		effect.AddComponent<DestroyOnParticlesDone>().Initialize();
		
		return effect;
	}
	
	public static void RemoveEffect(GameObject anEffect) {
		
		// Emission is stopped first, so the existing particles can finish and the cleanup can then
		// pool the object.
		anEffect.StopInChildren();
		anEffect.transform.parent = effectHolder.transform;
		anEffect.AddComponent<DestroyOnParticlesDone>().Initialize();
	}
	
	public static void ScaleEffect(GameObject anEffect, float aScale) {
		ScaleEffect(anEffect, aScale, true);
	}
	
	public static void ScaleEffect(GameObject anEffect, float aScale, bool aRescale) {
		// A scale of 1 changes nothing, so the method returns before touching the effect.
		if(aScale == 1.0f) return;
		
		anEffect.transform.localScale = Vector3.one *  aScale;
		
		Transform[] transforms = anEffect.GetComponentsInChildren<Transform>();
		foreach(Transform trans in transforms) {
			if(trans == anEffect.transform) continue;
			
			trans.localPosition *= aScale;
		}
		
		ParticleSystem[] particles = anEffect.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in particles) {
			ps.startSize *= aScale;
			ps.startRotation *= aScale;
			ps.startSpeed *= aScale;
		}
		
		if(aRescale) anEffect.AddComponent<RescaleParticlesOnDestroy>().Initialize(aScale);
	}
	
	
	private static int gibCounter;
	public static GameObject AddGib(Vector3 aPosition, float anUpMultiplier) { return AddGib(string.Empty, aPosition, anUpMultiplier, 1f); }
	public static GameObject AddGib(string aPrefix, Vector3 aPosition, float anUpMultiplier, float aForceMultiplier) {
		GameObject gib = PoolManager.GetObjectFromPool("Effects/Misc/", aPrefix + "Gib_Prefab", true);
		gib.transform.position = aPosition;
		gib.transform.localScale = Vector3.one * 0.3f;
		
		//Get the direction of the force we're going to push the gib with
		Vector3 direction = Random.onUnitSphere.AbsY();
		//Add a specific upwards vector
		direction += Vector3.up * anUpMultiplier;
		direction.Normalize();
		
		Rigidbody rigidbody = gib.GetComponent<Rigidbody>();
		// Integer Random.Range gives a base force of 300 to 1899. One gib in 45, or every gib
		// while bloodRain is set, gets 2.5 times that force.
		Vector3 force = direction * Random.Range(300, 1900) * aForceMultiplier;
		if(Random.Range(0, 45) == 0 || CivilianManager.bloodRain) force *= 2.5f;
		rigidbody.AddForce(force);
		
		
		gib.transform.parent = effectHolder.transform;
		
		// The counter cycles 1, 2, … 59, 0. Gibs therefore live 120 to 179 unpaused frames, and a
		// burst of gibs does not vanish on a single frame.
		gibCounter = (gibCounter + 1) % 60;
		gib.AddComponent<DestroyEffect>().UpdateFrames(gibCounter);
		
		GameObject trail = PoolManager.GetObjectFromPool("Effects/Misc/", aPrefix + "GibTrail_PS", true);
		trail.AddComponent<ParticlesHoldEmission>();
		trail.transform.ResetToParent(gib);
		
		return gib;
	}
}
