/*
 * Spawns a pooled destruction particle effect sized to an object's mesh bounds, and sets it to
 * return to the pool once its particles are gone. Initialize must run first, because the effect is
 * parented to destructionHolder, which Initialize finds or creates under the same "_Effects" name
 * that EffectManager uses.
 */
using UnityEngine;

[System.Serializable]
public class DestructionData {
	public bool burst = true;
	public int burstAmount = 25;
	
	public bool smoke = true;
	public int smokeAmount = 25;
	
	public bool debris = true;
	public int debrisAmount = 25;
}

public static class DestructionManager {

	public static GameObject destructionHolder;

	public static void Initialize() {
		GameObject holder = GameObject.Find("_Effects");
		if(holder == null) destructionHolder = new GameObject("_Effects");
		else destructionHolder = holder;
	}

	public static int destructionCounter = 0;

	public static GameObject AddDestruction(GameObject anObject) {
		destructionCounter++;
		
		Bounds bounds = anObject.GetComponent<MeshRenderer>().bounds;
		Vector3 size = bounds.size;
		float magnitude = Vector3.Magnitude(size);
		
		// Counts scale with the diagonal of the bounds, with a floor of 5. A size of (2, 3, 6) has
		// a diagonal of 7 and gives 14 particles. A unit cube has a diagonal of about 1.73, which
		// rounds to 2 and gives 4, so it is raised to 5.
		int low = Mathf.Max(5, Mathf.RoundToInt(magnitude) * 2);
		
		int burstAmount = low, smokeAmount = low, debrisAmount = low;
		
		Vector3 burstSize = size;
		burstSize *= 0.8f;
		
		GameObject particleObject = PoolManager.GetObjectFromPool("Effects/Environment/", "Destruction_PS", true);
		ParticleSystem[] particles = particleObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem particle in particles) {
			particle.gameObject.transform.localScale = burstSize;
			
			switch(particle.name) {
				case "DestructionDebris_PS" : particle.gameObject.EmitInChildren(debrisAmount); break;
				case "DestructionBurst_PS" : particle.gameObject.EmitInChildren(burstAmount); break;
				case "DestructionSmoke_PS" : particle.gameObject.EmitInChildren(smokeAmount); break;
				default : break;
			}
		}
		
		particleObject.transform.position = bounds.center;
		// Moves the effect down by half the bounds height, along its own up axis, so it starts at
		// the base of the object.
		particleObject.transform.Translate(0, -bounds.size.y * 0.5f, 0);
		particleObject.AddComponent<DestroyOnParticlesDone>().Initialize();
		
		particleObject.transform.parent = destructionHolder.transform;
		
		return particleObject;
	}
}
