/*
 * Waits until every child particle system, inactive ones included, is neither alive nor holding
 * particles, then destroys those components and itself. Initialize must run before the first
 * Update.
 */
using UnityEngine;

public class UnitRemoveSpawnEffect : MonoBehaviour
{
	private ParticleSystem[] systems;

	public UnitRemoveSpawnEffect()
	{
	}

	public void Initialize()
	{
		this.systems = base.gameObject.GetComponentsInChildren<ParticleSystem>(true);
	}

	private void Update()
	{
		foreach(ParticleSystem particleSystem in this.systems) {
			if(particleSystem.IsAlive() || particleSystem.particleCount > 0) {
				return;
			}
		}
		for(int i = this.systems.Length - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy(this.systems[i]);
		}
		UnityEngine.Object.Destroy(this);
	}
}
