using UnityEngine;
using System.Collections;
/// <summary>
/// Defines the Splash panel instance script.
/// </summary>
public class SplashPanel : MonoBehaviour
{
	GameObject background;
	GameObject brandingBackground;
	GameObject branding;
	GameObject brandingWhite;
	GameObject crunch;
	GameObject fadeInOut;
	GameObject fadeOut;
	GameObject stars;

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		// Assign Objects
		background = transform.Find("Background").gameObject;
		brandingBackground = transform.Find("BrandingBackground").gameObject;
		branding = transform.Find("Branding").gameObject;
		brandingWhite = transform.Find("BrandingWhite").gameObject;
		crunch = transform.Find("Crunch").gameObject;
		fadeInOut = transform.Find("FadeInOut").gameObject;
		fadeOut = transform.Find("FadeOut").gameObject;
		stars = transform.Find("Stars").gameObject;

		// Turn Off All Children
		foreach (Transform child in transform)
        {
            // All children start hidden; the sequence turns each one on at its cue.
            child.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// OnEnable is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        //Turn on Background
        background.SetActive(true);

        // Started by name, so StopCoroutine("SplashPanelSequence") can cancel it.
        StartCoroutine("SplashPanelSequence");
	}

	#region Panel Sequence

	/// <summary>
	/// Splashs the panel sequence.
	/// </summary>
	/// <returns>The panel sequence.</returns>
	IEnumerator SplashPanelSequence()
	{
        Debug.Log("[SplashPanel] SplashPanelSequence Started.");

		// Decrunch Sound
		Scripts.audioManager.PlaySFX("Interface/Decrunch");

		// Crunch
		crunch.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		crunch.SetActive(false);

		// End Decrunch Sound
		Scripts.audioManager.StopSFX("Decrunch");
		yield return new WaitForSeconds(2.0f);

		// Background Starts On
		brandingBackground.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		// Turn On White and Branding
		brandingWhite.SetActive(true);
		branding.SetActive(true);

		// Bleepy Sound
		Scripts.audioManager.PlaySFX("Interface/Bleepy");

		yield return new WaitForSeconds(1.0f);

		// Star Sparkles
		stars.SetActive(true);
		stars.transform.Find("Star1").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		stars.transform.Find("Star3").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		stars.transform.Find("Star2").gameObject.SetActive(true);

		yield return new WaitForSeconds(0.4f);
		stars.transform.Find("Star5").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		stars.transform.Find("Star4").gameObject.SetActive(true);

		// The splash lasts about 12.2 seconds in total before the menu starts.
		yield return new WaitForSeconds(2.5f);

		// Fade Out
		fadeOut.SetActive(true);
		yield return new WaitForSeconds(1.0f);

		// The two 1-second waits give a 2-second pause after the fade begins before the menu
		// starts.
		yield return new WaitForSeconds(1.0f);

		// Start Menu Panel
		Scripts.interfaceScript.StartMenu();

        Debug.Log("[SplashPanel] SplashPanelSequence Ended.");

        // Turn Off this Panel
        this.gameObject.SetActive(false);
	}

	#endregion
}
