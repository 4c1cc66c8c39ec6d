using UnityEngine;

/// <summary>
/// The viewport's red hit overlay, an NGUI widget. A hit flashes it and the flash fades over
/// flashTime; low health keeps it pulsing until it is switched off. It runs on unscaled time, so it
/// keeps fading while the game is paused.
/// </summary>
public class Hit : MonoBehaviour
{
	public float flashTime = 0.5f;
	// Cycles per second of the low-health pulse, and its strongest alpha.
	public float pulseSpeed = 1f;
	public float pulseAlpha = 0.35f;
	public UIWidget widget;
	
	private float flashAlpha;
	private bool pulseActive;
	private float pulseTimer;
	
	private void Awake()
	{
		widget = transform.GetComponent<UIWidget>();
		if (widget != null) widget.alpha = 0f;
	}
	
	/// <summary>
	/// -1 starts the low-health pulse and 0 stops it. 1 to 3 flash once, stronger with the level:
	/// level 1 gives a third of full alpha, level 3 full alpha. A flash over a running pulse returns
	/// to the pulse once it has faded.
	/// </summary>
	public void ActivateHit(int aLevel)
	{
		if (aLevel == -1)
		{
			pulseActive = true;
			pulseTimer = 0f;
		}
		else if (aLevel == 0)
		{
			pulseActive = false;
		}
		else
		{
			flashAlpha = Mathf.Max(flashAlpha, Mathf.Clamp(aLevel, 1, 3) / 3f);
		}
	}
	
	private void Update()
	{
		float deltaTime = Time.unscaledDeltaTime;
		
		flashAlpha = Mathf.Max(0f, flashAlpha - deltaTime / flashTime);
		
		float pulse = 0f;
		if (pulseActive)
		{
			pulseTimer += deltaTime;
			// 0 at the start of each cycle, pulseAlpha halfway through.
			pulse = (0.5f - 0.5f * Mathf.Cos(pulseTimer * pulseSpeed * Mathf.PI * 2f)) * pulseAlpha;
		}
		
		if (widget != null) widget.alpha = Mathf.Max(flashAlpha, pulse);
	}
}
