/*
 * Runs the ending credits. Init hides the menu logos and every child, stops music, sets the Man or
 * Monster heading and poses the matching character, then CreditsPanelSequence reveals the pieces
 * on a fixed timeline. Credits calls ShowEnd when its scroll hits the end; ShowEnd plays the
 * closing labels and shows the back button four seconds later. The skip input shows the back
 * button at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class CreditsPanel : MonoBehaviour
{
	public GameObject credits;
	public GameObject congratulations;
	public GameObject manOrMonster;
	public GameObject theEnd;
	public GameObject thankYouForPlaying;
	public GameObject backButton;
	
	private TypewriterEffect thankYouForPlayingTypewriter;
	private TypewriterEffect manOrMonsterTypewriter;
	
	[HideInInspector]
	public bool sequenceInProgress;
	[HideInInspector]
	public bool sequenceDone;
	
	public CreditsPanel()
	{
	}

	private void OnEnable()
	{
		sequenceInProgress = false;
		Init();
		StartCoroutine("CreditsPanelSequence");
	}

	public void Init()
	{
		Scripts.interfaceScript.menuLogo_Dummy.SetActive(false);
		Scripts.interfaceScript.miscLogoStar.SetActive(false);
		Scripts.interfaceScript.miscLogoSuper.SetActive(false);
		
		Scripts.audioManager.StopAllMusic();
		
		credits.SetActive(false);
		credits.GetComponent<Credits>().scroll = false;
		
		congratulations.SetActive(false);
		
		manOrMonster.SetActive(false);
		// The key is built from GameData.manOrMonster, for example "CreditsStartManText" when it
		// is "Man".
		manOrMonster.GetComponent<UILabel>().text = Localization.Get("CreditsStart" + GameData.manOrMonster + "Text").ToUpper();
		manOrMonsterTypewriter = manOrMonster.GetComponent<TypewriterEffect>();
		// Removing the TypewriterEffect here means neither label carries the effect until the
		// sequence or ShowEnd adds a new one right before that label's animation.
		if (manOrMonsterTypewriter != null)
		{
			Destroy(manOrMonsterTypewriter);
		}
		
		theEnd.SetActive(false);
		
		thankYouForPlaying.SetActive(false);
		thankYouForPlaying.GetComponent<UILabel>().text = Localization.Get("ThankYouForPlayingText");
		thankYouForPlayingTypewriter = thankYouForPlaying.GetComponent<TypewriterEffect>();
		if (thankYouForPlayingTypewriter != null)
		{
			Destroy(thankYouForPlayingTypewriter);
		}
		
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
		
		sequenceInProgress = false;

		// Character
		if (GameData.manOrMonster == "Man")
		{
			Scripts.interfaceScript.menuMan_Dummy.SetActive(true);
			Scripts.interfaceScript.menuMonster_Dummy.SetActive(false);
			
			// GameObject.Find only returns active objects, so the man dummy is activated first and
			// then turned to a 210 degree yaw.
			GameObject.Find("MenuMan_Dummy").transform.eulerAngles = new Vector3(0f, 210f, 0f);
		}
		else
		{
			Scripts.interfaceScript.menuMan_Dummy.SetActive(false);
			Scripts.interfaceScript.menuMonster_Dummy.SetActive(true);
		}
	}
	
	private void Update()
	{
		if (Scripts.inputManager.UISkipButtonDown)
		{
			// Skipping only shows the back button and sets the flags; CreditsPanelSequence keeps
			// running.
			SkipSequence();
		}
	}

	private IEnumerator CreditsPanelSequence()
	{
		sequenceInProgress = true;
		
		Debug.Log("[CreditsPanel] CreditsPanelSequence started.");
		// Timeline from enable: scrolling starts at 2 + 0.1 + 3 + 2 + 7 = 14.1 seconds and
		// SkipSequence runs 34 seconds later, at 48.1 seconds, though ShowEnd may show the back
		// button earlier.
		yield return new WaitForSeconds(2f);
		
		Scripts.interfaceScript.Fade("FadeCircleIn");
		yield return new WaitForSeconds(0.1f);
		Scripts.interfaceScript.DeactivateBackground();
		Scripts.audioManager.PlayMusic("Credits" + GameData.manOrMonster, Data.Shared["Misc"].d["MusicVolume"].f);
		yield return new WaitForSeconds(3f);
		
		credits.SetActive(true);
		
		Scripts.interfaceScript.PlayAnimation(congratulations);
		
		yield return new WaitForSeconds(2f);

		manOrMonsterTypewriter = manOrMonster.AddComponent<TypewriterEffect>();
		Scripts.interfaceScript.PlayAnimation(manOrMonster);

		yield return new WaitForSeconds(7f);
		
		credits.GetComponent<Credits>().scroll = true;
		credits.GetComponent<Credits>().manualScrollAllowed = true;
		
		yield return new WaitForSeconds(34f);
		
		SkipSequence();

		Debug.Log("[CreditsPanel] CreditsPanelSequence ended.");
	}
	
	public void ShowEnd()
	{
		// Credits calls this every frame while at its limit, so this check keeps the ending steps
		// from repeating once theEnd is active.
		if (!theEnd.activeSelf)
		{
			credits.GetComponent<Credits>().scroll = false;
			credits.GetComponent<Credits>().manualScrollAllowed = false;
			
			Scripts.interfaceScript.PlayAnimation(theEnd);
			
			thankYouForPlayingTypewriter = thankYouForPlaying.AddComponent<TypewriterEffect>();
			Scripts.interfaceScript.PlayAnimation(thankYouForPlaying);
			
			Invoke("SkipSequence", 4f);
		}
	}
	
	private void SkipSequence()
	{
		backButton.SetActive(true);
		
		sequenceInProgress = false;
		sequenceDone = true;
	}
}
