/*
 * Shows the end-of-mission results screen as a timed reveal and then offers the follow-up buttons.
 * OnEnable calls Init to stop audio, hide every child and cache the challenge widgets. It then
 * starts ResultsPanelSequence, or calls SkipSequence directly if a previous run already finished.
 * The sequence shows the winner comment and then takes one of two branches. The splitscreen branch
 * updates the best-of match tally kept in GameData. The single-player branch lists the score rows,
 * counts up the total, reveals the achieved challenges and plays any queued unlocks. Both branches
 * end in SkipSequence, which picks the buttons using GameData.localMultiplayer and wasLastMatch.
 * The two small serializable classes at the end only hold lists of strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Results : MonoBehaviour {
		public GameObject brandingButton;
		public GameObject background;
		public GameObject resultsHeader;
		public GameObject resultsComment;
		public GameObject manLabel;
		public GameObject monsterLabel;
		public GameObject resultsTop;
		public GameObject resultsTopHeader;
		public GameObject resultsTopDescription;
		public GameObject resultsWindow;
		public GameObject yourScore;
		public GameObject scoreHeader;
		public GameObject bonusHeader;
		public GameObject rewardHeader;
		public GameObject totalHeader;
		public GameObject newHighScore;
		public GameObject submitScoreButton;
		public GameObject perfectScore;
		/// <summary>
		/// Filled by Init from the children named Header, Label, Icon and Locked under each
		/// challenge object; the coin and time fields below follow the same pattern, so all four
		/// children must exist.
		/// </summary>
		private UILabel perfectScoreHeader;
		private UILabel perfectScoreLabel;
		private UISprite perfectScoreIcon;
		private GameObject perfectScoreLocked;
		public GameObject coinFound;
		private UILabel coinFoundHeader;
		private UILabel coinFoundLabel;
		private UISprite coinFoundIcon;
		private GameObject coinFoundLocked;
		public GameObject timeBeaten;
		private UILabel timeBeatenHeader;
		private UILabel timeBeatenLabel;
		private UISprite timeBeatenIcon;
		private GameObject timeBeatenLocked;
		public GameObject resultsSplitscreenWindow;
		public UILabel matchHeader;
		public UILabel totalMatchesValue;
		/// <summary>
		/// Parsed from the splitscreen settings each time a splitscreen result is shown.
		/// </summary>
		public int bestOutOf;
		/// <summary>
		/// Written only in the splitscreen branch, and read by SkipSequence to choose between the
		/// retry and next-match buttons.
		/// </summary>
		public bool wasLastMatch = false;
		public GameObject splitscreenResult;
		/// <summary>
		/// Holds "VictoryMan", "VictoryMonster" or "Draw" and is used as the prefix of the
		/// localization key for the final verdict.
		/// </summary>
		public string splitscreenResultTotal;
		public GameObject bottomLeftAnchor;
		public GameObject bottomCenterAnchor;
		public GameObject bottomRightAnchor;
		public GameObject resultsContinueButton;
		public GameObject resultsQuitButton;
		public GameObject resultsRetryMatchButton;
		public GameObject resultsNextMatchButton;
		
		/// <summary>
		/// True only when GameData.manOrMonster is exactly "Man"; any other value is treated as the
		/// monster side.
		/// </summary>
		private bool manGame;
		/// <summary>
		/// Set from the comment type, so that an unrecognised mission result leaves it false and
		/// the monster label is shown.
		/// </summary>
		private bool manWins;
		
		[HideInInspector]
		public bool sequenceInProgress;
		/// <summary>
		/// Within this class it is only set, to true, by SkipSequence, so a later enable goes
		/// straight to the final buttons instead of replaying the reveal.
		/// </summary>
		[HideInInspector]
		public bool sequenceDone;
		
		/// <summary>
		/// Init runs on both paths so the panel starts hidden. The coroutine is started by name,
		/// which lets it be stopped with StopCoroutine using the same string.
		/// </summary>
		void OnEnable() {
				sequenceInProgress = false;
				Init();
				if(!sequenceDone) {
						StartCoroutine("ResultsPanelSequence");
				} else { SkipSequence(); }
		}
		
		void Init() {
				// Stops gameplay sound and music so that it does not overlap the victory jingle
				// and the results music.
				Scripts.audioManager.StopAllSFX();
				Scripts.audioManager.StopAllMusic();
				if(GameData.manOrMonster == "Man") { manGame = true; }
				else { manGame = false; }
				// Hides every direct child so each step of the sequence can reveal its own
				// element. The four buttons are also hidden explicitly because SkipSequence
				// decides which of them appear.
				foreach(Transform child in transform) { child.gameObject.SetActive(false); }
				resultsQuitButton.SetActive(false);
				resultsContinueButton.SetActive(false);
				resultsNextMatchButton.SetActive(false);
				resultsRetryMatchButton.SetActive(false);
				// If a named child is missing, Find returns null and the following GetComponent
				// call throws a NullReferenceException.
				perfectScoreHeader = perfectScore.transform.Find("Header").GetComponent<UILabel>();
				perfectScoreLabel = perfectScore.transform.Find("Label").GetComponent<UILabel>();
				perfectScoreIcon = perfectScore.transform.Find("Icon").GetComponent<UISprite>();
				perfectScoreLocked = perfectScore.transform.Find("Locked").gameObject;
				coinFoundHeader = coinFound.transform.Find("Header").GetComponent<UILabel>();
				coinFoundLabel = coinFound.transform.Find("Label").GetComponent<UILabel>();
				coinFoundIcon = coinFound.transform.Find("Icon").GetComponent<UISprite>();
				coinFoundLocked = coinFound.transform.Find("Locked").gameObject;
				timeBeatenHeader = timeBeaten.transform.Find("Header").GetComponent<UILabel>();
				timeBeatenLabel = timeBeaten.transform.Find("Label").GetComponent<UILabel>();
				timeBeatenIcon = timeBeaten.transform.Find("Icon").GetComponent<UISprite>();
				timeBeatenLocked = timeBeaten.transform.Find("Locked").gameObject;
		}
		
		public IEnumerator ResultsPanelSequence() {
			Debug.Log("[Results] ResultsPanelSequence started");
				// Maps the mission result to the winning side. For example, "DeathMonster" becomes
				// "VictoryMan", so manWins is true. An unmatched result leaves commentType empty,
				// which hides the man label and counts as a monster win in splitscreen.
				string missionResultType = MissionManager.missionResult;
				string commentType = string.Empty;
				switch(missionResultType) {
						case "VictoryMan": commentType = "VictoryMan"; break;
						case "VictoryMonster": commentType = "VictoryMonster"; break;
						case "DefeatMan": commentType = "VictoryMonster"; break;
						case "DeathMan": commentType = "VictoryMonster"; break;
						case "DeathMonster": commentType = "VictoryMan"; break;
				}
				manWins = commentType.Contains("Man");
				
				resultsHeader.SetActive(true);
				manLabel.SetActive(manWins);
				monsterLabel.SetActive(!manWins);
				
				Scripts.audioManager.PlaySFX("Interface/VictoryJingle");
				yield return new WaitForSeconds(1f);
				
				Scripts.audioManager.PlayMusic("Results", Data.Shared["Misc"].d["MusicVolume"].f, -1);
				
				string scoreOrPerfectScore = "Score";
				
				resultsComment.SetActive(true);
				// The integer overload of Random.Range excludes its maximum, so this builds keys
				// such as "VictoryManScoreComment7Text" with a number from 1 to 10.
				string comment = commentType + scoreOrPerfectScore + "Comment" + Random.Range(1, 11).ToString() + "Text";
				resultsComment.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get(comment);
				Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
				
				yield return new WaitForSeconds(5f);
				
				resultsComment.SetActive(false);
				resultsHeader.SetActive(false);
				
				yield return new WaitForSeconds(1f);
				Scripts.audioManager.PlaySFX("Interface/Generate");
				if(GameData.localMultiplayer) {
						Scripts.interfaceScript.PlayAnimation(resultsTop);
						resultsTopHeader.GetComponent<UILabel>().text = Localization.Get("SplitscreenText");
						resultsTopDescription.GetComponent<UILabel>().text = Localization.Get(MissionManager.missionData.city + "Name");
						resultsTopDescription.transform.Find("Shadow").GetComponent<UILabel>().text = resultsTopDescription.GetComponent<UILabel>().text;
						
						yield return new WaitForSeconds(1.5f);
						
						resultsSplitscreenWindow.SetActive(true);
						resultsSplitscreenWindow.transform.Find("Edge").gameObject.SetActive(true);
						Scripts.audioManager.PlaySFX("Interface/Hello");
						// The match counter is incremented before the comparison below. With
						// bestOutOf 3, the third result makes matches 3 and sets wasLastMatch.
						GameData.matches += 1;
						if(commentType == "VictoryMan") { GameData.manMatchWins += 1; }
						else { GameData.monsterMatchWins += 1; }
						// int.Parse throws a FormatException if the stored setting is not a whole
						// number.
						bestOutOf = int.Parse(ProfileManager.settingsData.splitscreenSettings.splitScreenBestOutOf);
						matchHeader.text = Localization.Get("MatchText") + " " + GameData.matches.ToString() + " / " + bestOutOf.ToString();
						totalMatchesValue.text = GameData.manMatchWins.ToString() + " - " + GameData.monsterMatchWins.ToString();
						wasLastMatch = GameData.matches >= bestOutOf;
						
						if(wasLastMatch) {
								// The side with more match wins is the winner. Equal tallies, such
								// as 1 - 1 in a best of 2, produce Draw with white and grey
								// colours.
								if(GameData.manMatchWins > GameData.monsterMatchWins) { splitscreenResultTotal = "VictoryMan"; splitscreenResult.GetComponent<UILabel>().color = GameData.palette.lightblue; splitscreenResult.GetComponent<UILabel>().effectColor = GameData.palette.darkblue; }
								else if(GameData.manMatchWins < GameData.monsterMatchWins) { splitscreenResultTotal = "VictoryMonster"; splitscreenResult.GetComponent<UILabel>().color = GameData.palette.pink; splitscreenResult.GetComponent<UILabel>().effectColor = GameData.palette.darkPink; }
								else { splitscreenResultTotal = "Draw"; splitscreenResult.GetComponent<UILabel>().color = GameData.palette.white; splitscreenResult.GetComponent<UILabel>().effectColor = GameData.palette.darkGrey; }
								splitscreenResult.GetComponent<UILabel>().text = Localization.Get(splitscreenResultTotal + "SplitscreenResultTotalText");
								
								yield return new WaitForSeconds(2f);
								
								splitscreenResult.SetActive(true);
								
								// The tallies are reset only after they have been written to the
								// labels, so the final score stays visible while the next series
								// starts from zero.
								GameData.matches = 0;
								GameData.monsterMatchWins = 0;
								GameData.manMatchWins = 0;
						} else {
								splitscreenResult.SetActive(false);
						}
						yield return new WaitForSeconds(1.5f);
				} else {
						// Single-player branch: the rows are revealed one at a time, half a second
						// apart.
						Scripts.interfaceScript.PlayAnimation(resultsTop);
						resultsTopHeader.GetComponent<UILabel>().text = Localization.Get("MissionText") + " " + GameData.mission.ToString();
						resultsTopDescription.GetComponent<UILabel>().text = Localization.Get(MissionManager.missionData.city + "Name");
						resultsTopDescription.transform.Find("Shadow").GetComponent<UILabel>().text = resultsTopDescription.GetComponent<UILabel>().text;
						
						yield return new WaitForSeconds(1.5f);
						
						resultsWindow.SetActive(true);
						// Hides the window's children so that only the edge shows until each row
						// is switched on.
						foreach(Transform child in resultsWindow.transform) { child.gameObject.SetActive(false); }
						resultsWindow.transform.Find("Edge").gameObject.SetActive(true);
						
						Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
						
						yourScore.SetActive(true);
						yourScore.GetComponent<UILabel>().text = Localization.Get("YourScoreText");
						
						yield return new WaitForSeconds(0.5f);
						
						scoreHeader.SetActive(true);
						scoreHeader.GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "ScoreHeaderText");
						scoreHeader.transform.Find("ScoreDescription").GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "ScoreDescriptionText");
						// The side is chosen by manGame. Bonus and reward below use the same
						// man-or-monster selection, formatted through GetMoney.
						if(manGame) { scoreHeader.transform.Find("ScoreValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.manScore); }
						else { scoreHeader.transform.Find("ScoreValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.monsterScore); }
						Scripts.audioManager.PlaySFX("PickUps/PickUpCashSmall");
						
						yield return new WaitForSeconds(0.5f);
						
						bonusHeader.SetActive(true);
						bonusHeader.GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "BonusHeaderText");
						bonusHeader.transform.Find("BonusDescription").GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "BonusDescriptionText");
						if(manGame) { bonusHeader.transform.Find("BonusValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.manBonus); }
						else { bonusHeader.transform.Find("BonusValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.monsterBonus); }
						Scripts.audioManager.PlaySFX("PickUps/PickUpCashSmall");
						
						yield return new WaitForSeconds(0.5f);
						
						rewardHeader.SetActive(true);
						rewardHeader.GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "RewardHeaderText");
						rewardHeader.transform.Find("RewardDescription").GetComponent<UILabel>().text = Localization.Get(GameData.manOrMonster + "RewardDescriptionText");
						if(manGame) { rewardHeader.transform.Find("RewardValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.manReward); }
						else { rewardHeader.transform.Find("RewardValue").GetComponent<UILabel>().text = Scripts.interfaceScript.GetMoney(Scripts.interfaceScript.monsterReward); }
						Scripts.audioManager.PlaySFX("PickUps/PickUpCashSmall");
						
						yield return new WaitForSeconds(0.5f);
						
						// Yielding on StartCoroutine waits until the count-up has finished before
						// the total starts blinking.
						yield return StartCoroutine(TotalScoreCountUpSequence());
						Scripts.audioManager.PlaySFX("PickUps/PickUpCrateQuestionMark");
						if(manGame) { totalHeader.transform.Find("TotalManValue").GetComponent<Blink>().enabled = true; }
						else { totalHeader.transform.Find("TotalMonsterValue").GetComponent<Blink>().enabled = true; }
						
						yield return new WaitForSeconds(1f);
						
						// Must run before the three challenge objects are activated so they first
						// appear in their grey, locked state with current values. It relies on the
						// widgets cached by Init.
						SetChallenges();
						coinFound.SetActive(true);
						timeBeaten.SetActive(true);
						perfectScore.SetActive(true);
						Scripts.audioManager.PlaySFX("Interface/ScrollUp");
						
						yield return new WaitForSeconds(2f);
						
						// Each achieved item adds its own delay and sound. Items that were not
						// achieved stay locked and add no wait.
						if(Scripts.interfaceScript.newHighscore) {
								yield return new WaitForSeconds(0.5f);
								newHighScore.SetActive(true);
								Scripts.audioManager.PlaySFX("PickUps/PickUp1");
						}
						
						// The time flag is read for the side that was played. Both branches unlock
						// the same widget.
						if(manGame && MissionManager.currentMissionProgress.manTimeBeaten) {
								yield return new WaitForSeconds(1f);
								timeBeatenHeader.text = Localization.Get("TimeBeatenText") + "!";
								timeBeatenLabel.color = Color.white;
								timeBeatenIcon.color = Color.white;
								timeBeatenLocked.gameObject.SetActive(false);
								Scripts.audioManager.PlaySFX("PickUps/PickUp2");
						} else if(!manGame && MissionManager.currentMissionProgress.monsterTimeBeaten) {
								yield return new WaitForSeconds(1f);
								timeBeatenHeader.text = Localization.Get("TimeBeatenText") + "!";
								timeBeatenLabel.color = Color.white;
								timeBeatenIcon.color = Color.white;
								timeBeatenLocked.gameObject.SetActive(false);
								Scripts.audioManager.PlaySFX("PickUps/PickUp2");
						}
						
						if(Scripts.interfaceScript.CheckPerfectScore()) {
								yield return new WaitForSeconds(1f);
								perfectScoreHeader.text = Localization.Get("PerfectScoreText") + "!";
								perfectScoreLabel.color = Color.white;
								perfectScoreIcon.color = Color.white;
								perfectScoreLocked.gameObject.SetActive(false);
								Scripts.audioManager.PlaySFX("PickUps/PickUp2");
						}
						
						if(Scripts.interfaceScript.CheckCoinFound()) {
								yield return new WaitForSeconds(1f);
								coinFoundHeader.text = Localization.Get("CoinFoundText") + "!";
								coinFoundLabel.color = Color.white;
								coinFoundIcon.color = Color.white;
								coinFoundLocked.gameObject.SetActive(false);
								Scripts.audioManager.PlaySFX("PickUps/PickUp2");
						}
						
						yield return new WaitForSeconds(2f);
						
						// The results panel is disabled while UnlockSequence shows one unlock
						// panel per queued item, and is enabled again afterwards.
						if(GameData.unlockedList.Count != 0) {
								transform.GetComponent<UIPanel>().enabled = false;
								yield return StartCoroutine("UnlockSequence");
								transform.GetComponent<UIPanel>().enabled = true;
								
								yield return new WaitForSeconds(1f);
						}
				}
				
				// Reached at the end of both branches, so finishing normally and skipping leave
				// the same buttons visible.
				SkipSequence();
				
				Debug.Log("[Results] ResultsPanelSequence ended!");
		}
		
		/// <summary>
		/// Shows the button set for the mode. Splitscreen on the last match shows Quit and Retry,
		/// splitscreen mid-series shows Quit and Next, and single player shows only Continue. Each
		/// button's shadow object, found by name under its anchor, is switched on or off with it.
		/// </summary>
		public void SkipSequence() {
			 Debug.Log("[Results] SkipSequence called.");
			 brandingButton.SetActive(true);
			 Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
			 bottomLeftAnchor.SetActive(true);
			 bottomCenterAnchor.SetActive(true);
			 bottomRightAnchor.SetActive(true);
			 resultsRetryMatchButton.SetActive(GameData.localMultiplayer && wasLastMatch);
			 bottomCenterAnchor.transform.Find("ResultsRetryMatchButtonShadow").gameObject.SetActive(GameData.localMultiplayer && wasLastMatch);
			 resultsNextMatchButton.SetActive(GameData.localMultiplayer && !wasLastMatch);
			 bottomRightAnchor.transform.Find("ResultsNextMatchButtonShadow").gameObject.SetActive(GameData.localMultiplayer && !wasLastMatch);
			 resultsQuitButton.SetActive(GameData.localMultiplayer);
			 bottomLeftAnchor.transform.Find("ResultsQuitButtonShadow").gameObject.SetActive(GameData.localMultiplayer);
			 resultsContinueButton.SetActive(!GameData.localMultiplayer);
			 bottomCenterAnchor.transform.Find("ResultsContinueButtonShadow").gameObject.SetActive(!GameData.localMultiplayer);
			 sequenceInProgress = false;
			 sequenceDone = true;
		}
		
		void Update() {
				
		}
		
		/// <summary>
		/// Iterates over a copy, so the shared unlocked list can change while panels are shown
		/// without invalidating the foreach. For each item it assigns the item to the unlock panel,
		/// activates it and waits until that panel turns itself off.
		/// </summary>
		public IEnumerator UnlockSequence() {
				Debug.Log("[Results] UnlockSequence started!");
				List<string> tempList = new List<string>(GameData.unlockedList);
				foreach(string item in tempList) {
						Scripts.interfaceScript.unlockPanel.GetComponent<UnlockPanel>().item = item;
						Scripts.interfaceScript.unlockPanel.SetActive(true);
						yield return StartCoroutine(WaitForDeactivation(Scripts.interfaceScript.unlockPanel));
				}
				tempList.Clear();
				// Clearing the list after all panels have been shown stops the same unlocks from
				// being queued again on the next results screen.
				GameData.unlockedList.Clear();
				Debug.Log("[Results] UnlockSequence ended!");
		}
		
		IEnumerator WaitForDeactivation(GameObject go) {
				Debug.Log("[Results] WaitForDeactivation called: " + go);
				// Polls once per frame and checks only the object's own active flag, so the wait
				// lasts for as long as the panel stays active.
				while (go.activeSelf) { yield return 0; }
		}
		
		/// <summary>
		/// Fills the three challenge widgets in their locked look: grey label, black icon and lock
		/// shown. The reveal steps later turn achieved ones white.
		/// </summary>
		void SetChallenges() {
				string score;
				if(manGame) { score = Scripts.interfaceScript.manTotalScore.ToString(); }
				else { score = Scripts.interfaceScript.monsterTotalScore.ToString(); }
				string perfectScoreValue;
				if(manGame) { perfectScoreValue = MissionManager.missionData.manMission.perfectScore.ToString(); }
				else { perfectScoreValue = MissionManager.missionData.monsterMission.perfectScore.ToString(); }
				perfectScoreHeader.text = Localization.Get("ScoreToBeatText");
				// For example, a total of 8500 against a perfect score of 10000 reads "8500 /
				// 10000".
				perfectScoreLabel.text = score + " / " + perfectScoreValue;
				perfectScoreLabel.color = Color.grey;
				perfectScoreIcon.color = Color.black;
				perfectScoreLocked.gameObject.SetActive(true);
				string coinsFound;
				// Only a single coin is tracked, so the label reads either "1 / 1" or "0 / 1".
				if(Scripts.interfaceScript.CheckCoinFound()) { coinsFound = "1"; }
				else { coinsFound = "0"; }
				coinFoundHeader.text = Localization.Get("FindCoinText");
				coinFoundLabel.text = coinsFound + " / 1";
				coinFoundLabel.color = Color.grey;
				// The coin icon sprite depends on the side played, and the time row compares the
				// mission time with that side's target.
				if(manGame) { coinFoundIcon.spriteName = "MissionManCoin"; }
				else { coinFoundIcon.spriteName = "MissionMonsterCoin"; }
				coinFoundIcon.color = Color.black;
				coinFoundLocked.gameObject.SetActive(true);
				if(manGame) {
						timeBeatenHeader.text = Localization.Get("TimeToBeatText");
						timeBeatenLabel.text = GenericFunctionsScript.ConvertTimeToStringMSS(Scripts.interfaceScript.missionTime) + " / " + GenericFunctionsScript.ConvertTimeToStringMSS(MissionManager.missionData.manMission.timeToBeat);
				} else {
						timeBeatenHeader.text = Localization.Get("TimeToBeatText");
						timeBeatenLabel.text = GenericFunctionsScript.ConvertTimeToStringMSS(Scripts.interfaceScript.missionTime) + " / " + GenericFunctionsScript.ConvertTimeToStringMSS(MissionManager.missionData.monsterMission.timeToBeat);
				}
				timeBeatenLabel.color = Color.grey;
				timeBeatenIcon.color = Color.black;
				timeBeatenLocked.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Counts the total label up from zero. Only the label for the side played is shown,
		/// located by the name "Total" + side + "Value".
		/// </summary>
		IEnumerator TotalScoreCountUpSequence() {
			 Debug.Log("[Results] TotalScoreCountUpSequence started.");
				totalHeader.SetActive(true);
				foreach(Transform child in totalHeader.transform) { child.gameObject.SetActive(false); }
				totalHeader.transform.Find("TotalBackground").gameObject.SetActive(true);
				
				var value = totalHeader.transform.Find("Total" + GameData.manOrMonster + "Value").gameObject;
				int totalScore;
				if(manGame) { totalScore = Scripts.interfaceScript.manTotalScore; }
				else { totalScore = Scripts.interfaceScript.monsterTotalScore; }	
				var valueLabel = value.GetComponent<UILabel>();
				valueLabel.text = Scripts.interfaceScript.GetMoney(0);
				value.SetActive(true);
				
				yield return new WaitForSeconds(0.5f);
				
				// Starts the counter sound, which is stopped by name once counting ends.
				Scripts.audioManager.PlaySFX("Interface/ScoreCounter", 1, -1);
				
				int tempValue = 0;
				// The step is fixed from the frame time at this moment, so the count advances the
				// same amount every frame. With a deltaTime of 0.016 the step is 160.
				int addition = (int)(10000 * Time.deltaTime);
				// Stops before a step would pass the total, or when the skip button is held. For
				// example, a total of 1000 with a step of 160 stops at 960, and the exact total is
				// then written below.
				while((tempValue + addition <= totalScore) && !Scripts.inputManager.UISkipButtonDown) {
						tempValue += addition;
						valueLabel.text = Scripts.interfaceScript.GetMoney(tempValue);
						yield return 0;
				}
				Scripts.audioManager.StopSFX("ScoreCounter");
				valueLabel.text = Scripts.interfaceScript.GetMoney(totalScore);
			 Debug.Log("[Results] TotalScoreCountUpSequence ended.");
		}
}
/// <summary>
/// Serializable so Unity can store it; it holds the item names of one settings category.
/// </summary>
[System.Serializable]
 public class SettingsCategoryData { 
  /// <summary>
  /// Initialised inline, so a new instance starts with an empty list rather than null.
  /// </summary>
  public List<string> settingsItems = new List<string>(); 
 } 
 
 [System.Serializable]
 public class SettingsItemData { 
  /// <summary>
  /// Holds the string values available for a single settings item.
  /// </summary>
  public List<string> values = new List<string>(); 
 }
