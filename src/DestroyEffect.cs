/*
 * Two frame-driven cleanups. DestroyEffect counts down unpaused frames, then hands every particle
 * system beneath it to DestroyOnParticlesDone. That component waits until all its systems are
 * empty and then returns the object to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyEffect : MonoBehaviour {
	
	public int frames = 120;	
	
	/// <summary>
	/// Adds to the countdown; AddGib uses this to stagger gib lifetimes.
	/// </summary>
	public void UpdateFrames(int anAmount) {
		frames += anAmount;
	}
	
	// Update is called once per frame
	void Update () {
		if(Data.pause) return;
		
		frames--;
		
		if(frames <= 0){
			bool noParent = false;
			
			ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in particles) {
				// If a particle system sits on this very object, its own DestroyOnParticlesDone
				// will pool the object, so only this component is destroyed.
				if(ps.gameObject == this.gameObject) noParent = true;
				
				ps.gameObject.transform.parent = EffectManager.effectHolder.transform;
				
				ps.gameObject.SetEmissionInChildren(false);
				
				ps.gameObject.AddComponent<DestroyOnParticlesDone>().Initialize();
			}
			
			if(!noParent) PoolManager.ReturnObjectToPool(this.gameObject.name, this.gameObject);
			else Destroy(this);
		}
	}
}

public class DestroyOnParticlesDone : MonoBehaviour {

	private string prefab;
	private ParticleSystem[] systems;
	
	private List<ParticleSystem> loopingParticles;
	
	public void Initialize() {
		// The name is captured here as the pool key used when the object is returned.
		prefab = this.gameObject.name;
		loopingParticles = new List<ParticleSystem>();
		
		systems = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		bool needPlay = false;
		foreach(ParticleSystem ps in systems) {
			var mainModule = ps.main;
			if(!needPlay) needPlay = !mainModule.playOnAwake;
			
			if(mainModule.loop) {
				loopingParticles.Add(ps);
				// Looping is switched off so the systems can run out. The list lets Update switch
				// it back on, so the pooled prefab loops again when it is reused.
				mainModule.loop = false;
			}
		}
		
		if(needPlay) this.gameObject.PlayInChildren();
	}
	
	// Update is called once per frame
	void Update () {
		if(Data.pause) return;
		
		
		foreach(ParticleSystem ps in systems) {
			// A single system that is still alive or still holds particles delays the return by
			// another frame.
			if(ps.IsAlive() || ps.particleCount > 0) return;
		}
		
		foreach(ParticleSystem ps in loopingParticles) {
			var mainModule = ps.main;
			mainModule.loop = true;
		}
		
		PoolManager.ReturnObjectToPool(prefab, this.gameObject);
	}
}
