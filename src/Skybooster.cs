/*
 * Rocks the object about its x axis by a sine of a running timer and attaches a loaded flare as a
 * child; once a Rigidbody is present, swaying stops and a second later the flare and this
 * component are destroyed.
 */
using UnityEngine;

public class Skybooster : MonoBehaviour 
{
	private float timer;
	private GameObject flare;
	private float rotationMultiplier = 50.0f;
	private bool swaying = true;
	private float destroyDelay = 1f;
	
	void Awake()
	{
		// Integer start between 10 and 499 sets each booster's sway phase.
		timer = Random.Range(10,500);
		flare = Loader.LoadGameObject("Misc/MiscSkyBoosterLightFlare_Prefab");
		flare.transform.ResetToParent(gameObject);
	}
	
	void Update()
	{
		if(swaying)
		{
			timer += Time.deltaTime;
			float sine = Mathf.Sin(timer);
			// Sine is within -1 to 1, so the tilt stays within plus or minus 50 degrees.
			float angle = sine*rotationMultiplier;
			
			Vector3 currentRotation = gameObject.transform.eulerAngles;
			currentRotation.x = angle;
			
			gameObject.transform.rotation = Quaternion.Euler(currentRotation);
			
			//end of swaying, flare has physics
			if(gameObject.GetComponent<Rigidbody>() != null)
			{
				swaying = false; 
			}
		}
		else
		{
			destroyDelay -= Time.deltaTime;
			if(destroyDelay < 0)
			{
				Destroy();
			}
		}
	}
	
	void Destroy()
	{
		MonoBehaviour.Destroy(flare);
		MonoBehaviour.Destroy(this);
	}
}
