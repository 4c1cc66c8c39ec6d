/*
 * Holds child particle emission off from Awake until framesUntilEmission counts down to zero, then
 * restores it and removes itself.
 */
using UnityEngine;

public class ParticlesHoldEmission : MonoBehaviour 
{
	public int framesUntilEmission = 1;
	
	void Awake()
	{
		gameObject.SetEmissionInChildren(false);
	}
	
	void Update()
	{
		if(framesUntilEmission == 0)
		{
			gameObject.SetEmissionInChildren(true);
			
			MonoBehaviour.Destroy(this);
		}
		framesUntilEmission--;
	}
}
