/*
 * Keeps the reciprocal of a scale factor, so 2 becomes 0.5, and passes it to
 * EffectManager.ScaleEffect on destroy.
 */
using UnityEngine;

public class RescaleParticlesOnDestroy : MonoBehaviour 
{
	public float scaleMultiplier;
	
	public void Initialize(float aScaleMultiplier)
	{
		scaleMultiplier = 1f/aScaleMultiplier;
	}
	
	void OnDestroy()
	{	
		EffectManager.ScaleEffect(gameObject, scaleMultiplier, false);
	}
}
