/*
 * Shows the version string and two credit figures on the About panel, each figure unlocked by its
 * own medal or by the cheats setting. Each OnEnable re-reads medal state through Init, so a medal
 * earned since the last visit shows up. The short Sequence coroutine runs only on the first
 * enable; later enables go straight to SkipSequence.
 */
using System;
using UnityEngine;
using System.Collections;

public class AboutPanel : MonoBehaviour
{
	private UILabel versionLabel;

	private GameObject credits;
	public bool creditsManUnlocked;
	public bool creditsMonsterUnlocked;
	
	[HideInInspector]
	public bool sequenceInProgress;
	[HideInInspector]
	public bool sequenceDone;
	
	public AboutPanel()
	{
	}

	private void OnEnable()
	{
		sequenceInProgress = false;
		Init();
		
		// sequenceDone is never reset, so only the first opening waits out the 0.1 second
		// sequence.
		if (!sequenceDone)
		{
			StartCoroutine("Sequence");
			return;
		}
		
		SkipSequence();
	}

	public void Init()
	{
		// Version
		versionLabel = transform.Find("VersionLabel").GetComponent<UILabel>();
		versionLabel.text = Localization.Get("VersionText") + " " + Data.versionNumber;
		
		// Credits
		credits = transform.Find("Credits").gameObject;
		creditsManUnlocked = Scripts.medalsManager.IsMedalObtained((int)Data.Medals.StoodUpPostman);
		creditsMonsterUnlocked = Scripts.medalsManager.IsMedalObtained((int)Data.Medals.GraveRobber);
		// With cheats on, both figures are unlocked whatever the medals say.
		if (ProfileManager.settingsData.gameSettings.cheats)
		{
			creditsManUnlocked = true;
			creditsMonsterUnlocked = true;
		}
		// Man
		credits.transform.Find("CreditsManLocked").gameObject.SetActive(!creditsManUnlocked);
		credits.transform.Find("CreditsMan").gameObject.SetActive(creditsManUnlocked);
		credits.transform.Find("CreditsManButton").gameObject.SetActive(creditsManUnlocked);
		// Monster
		credits.transform.Find("CreditsMonsterLocked").gameObject.SetActive(!creditsMonsterUnlocked);
		credits.transform.Find("CreditsMonster").gameObject.SetActive(creditsMonsterUnlocked);
		credits.transform.Find("CreditsMonsterButton").gameObject.SetActive(creditsMonsterUnlocked);
	}
	
	private IEnumerator Sequence()
	{
		Debug.Log("[MenuPanel] OnMenuPanelSequence started.");
		
		sequenceInProgress = true;
		yield return new WaitForSeconds(0.1f);

		SkipSequence();
	}
	
	private void SkipSequence()
	{
		sequenceInProgress = false;
		sequenceDone = true;
	}
}
