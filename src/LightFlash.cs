using UnityEngine;

/// <summary>
/// light class. Attach to lights that you need to control more in-depth.
/// </summary>
public class LightFlash : MonoBehaviour
{	
	public LightFlashData flashData;
	private float deltaTime;
	private Light lightComponent;
	
	/// <summary>
	/// Initialize the lightcomponent with the values given from the lightmanager
	/// </summary>
	/// <param name="aFlashData">The flash data.</param>
	public void Initialize(LightFlashData aFlashData)
	{
		flashData = aFlashData;
		// Remembers the starting duration so the fade in Update can scale intensity by the
		// remaining fraction.
		flashData.sourceDuration = flashData.duration;
		lightComponent = gameObject.GetComponent<Light>();
		lightComponent.range = flashData.range;
		// Starts dark so a delayed flash stays invisible until its delay runs out.
		lightComponent.intensity = 0f;
		lightComponent.color = flashData.color;
		if (flashData.delay == 0f)
		{
			lightComponent.intensity = flashData.intensity;
		}
	}
	
	/// <summary>
	/// Fade out the light if fade is enabled
	/// </summary>
	void Update()
	{
		if (Data.pause) { return; }

		deltaTime = Time.deltaTime;
		if(flashData.delay > 0)
		{
			// Clamped at zero so the exact equality test below fires once when the delay ends.
			flashData.delay = Mathf.Max(0f,flashData.delay-deltaTime);
			if(flashData.delay == 0f)
			{
				lightComponent.intensity = flashData.intensity;
			}	
		}
		else
		{
			flashData.duration-=deltaTime;
			if (flashData.fade)
			{
				// With a 0.05 duration and 0.025 remaining, scale is 0.5 and intensity drops from
				// 2.5 to 1.25.
				float scale = flashData.duration/flashData.sourceDuration;
				lightComponent.intensity = flashData.intensity * scale;
			}
			if (flashData.duration < 0)
			{
				// Hands the object back to the pool rather than destroying it.
				Destroy();
			}
		}
	}
	
	/// <summary>
	/// Returns this light to the LightManager
	/// </summary>
	public void Destroy()
	{
		LightManager.ReturnLight(gameObject);
	}
}

[System.Serializable]
public class LightFlashData
{
	public float delay = 0f;
	
	[HideInInspector]
	public bool usePrioLight = false;
	public float range = 15.0f;
	public float intensity = 2.5f;
	public float duration = 0.05f;
	internal float sourceDuration = 0.05f;
	public Color color = new Color();
	public bool fade = true;
}
