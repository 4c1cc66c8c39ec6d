/*
 * Drives the mission flow end to end under xUnit, from the menu's mission map to the results and
 * the saved progress. The helpers boot the host, open the menu, press a mission on a side's map
 * and make the Level scene. Each test then advances frames, or waits for a condition with a limit,
 * and asserts on the static state that MissionManager, CharacterManager, GameData and the
 * interface script expose. Input is simulated through Rewired players, either by setting a button
 * for one frame or by holding an axis. Most tests start from PickMission or PlayMission, so they
 * begin in mission 1 with a freshly made Level scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The mission jobs, from the menu's mission map through the Level scene (LevelScript,
/// MissionManager, the game panel and its viewports) to the end, the results and the progress.
/// </summary>
public class MissionTests
{
	/// <summary>
	/// Boots, presses the mission's button on the side's mission map and makes the Level scene the
	/// press loads.
	/// </summary>
	private static void PickMission(string aSide, int aMission = 1)
	{
		GameHost.Boot();
		InterfaceScript menu = MissionScenes.Menu();
		// The menu gets one frame to run before StartMenu is called and its panels are clicked.
		GameHost.Frames(1);
		menu.StartMenu();
		MenuTests.Open(menu, aSide + "Mission");
		// Only "Man" is told apart; any other side takes the monster panel. The button is found by
		// name, so aMission 2 looks up "Mission2".
		GameObject panel = aSide == "Man" ? menu.manMissionPanel : menu.monsterMissionPanel;
		MenuTests.Click(panel.GetComponent<MissionPanel>().map.transform.Find("Mission" + aMission).gameObject);
		GameHost.Frames(1);
		// A press on a locked mission leaves the menu active. The helper then returns early, which
		// is what lets LockedMissionDoesNotStart assert on the menu. MissionScenes.Level is only
		// called once the press has switched the active scene to Level.
		if (SceneManager.GetActiveScene().name != "Level") return;
		// The Level scene is made after the switch, and the extra frame lets it start before a
		// test reads the managers.
		MissionScenes.Level();
		GameHost.Frames(1);
	}

	/// <summary>
	/// On the menu, the split-screen settings' start button loads the level of a new series.
	/// </summary>
	internal static void StartSplitscreen()
	{
		// Unlike PickMission this doesn't boot. The caller must boot first and can change the
		// split-screen settings in between, as the split-screen test does. It also leaves making
		// the Level scene to the caller.
		InterfaceScript menu = MissionScenes.Menu();
		GameHost.Frames(1);
		menu.StartMenu();
		MenuTests.Open(menu, "SplitscreenSettings");
		MenuTests.Click(menu.splitscreenSettingsPanel.transform.Find("SplitscreenSettingsStartButton").gameObject);
		GameHost.Frames(1);
	}

	/// <summary>
	/// Picks the mission and plays until it is running (after the monster's introduction).
	/// </summary>
	private static void PlayMission(string aSide)
	{
		PickMission(aSide);
		// The limit of 40 covers the monster's introduction, which runs before missionActive turns
		// on.
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 40));
	}

	private static void Press(Player aPlayer, string anAction)
	{
		// The button is held for exactly one frame and then released for one. Code that reacts to
		// a press sees it once, and the next Press starts from the released state.
		aPlayer.SetButton(anAction, true);
		GameHost.Frames(1);
		aPlayer.SetButton(anAction, false);
		GameHost.Frames(1);
	}

	/// <summary>
	/// Runs once for each side, so both map panels and both player types go through the same path.
	/// </summary>
	[Theory]
	[InlineData("Man")]
	[InlineData("Monster")]
	public void MissionChosenOnTheMenuStartsInTheLevelAndRuns(string aSide)
	{
		PlayMission(aSide);

		Assert.Equal(aSide, GameData.manOrMonster);
		Assert.Equal(1, GameData.mission);
		Assert.Equal("Level", Data.scene);
		CharacterData player = CharacterManager.characters[0];
		Assert.Equal(aSide, player.type.ToString());
		// The first character's viewport panel points back at the very same CharacterData object.
		Assert.Same(player, player.viewPortPanel.characterData);
		// Crates only drop where a man plays.
		Assert.Equal(aSide == "Man", CrateManager.crateSpawner != null);
		Assert.True(Data.pausingAllowed);
		// Sixty frames move the mission clock by 999 to 1000, which matches a millisecond clock at
		// 60 frames a second. The one-unit slack allows for rounding.
		int time = MissionManager.missionData.time;
		GameHost.Frames(60);
		Assert.InRange(MissionManager.missionData.time - time, 999, 1000);
	}

	[Fact]
	public void LockedMissionDoesNotStart()
	{
		// Mission 2 is still locked after Boot, so the press must not load Level, and
		// GameData.mission stays 1.
		PickMission("Man", 2);

		Assert.NotEqual("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(1, GameData.mission);
	}

	[Fact]
	public void MonsterLevelIsBuiltWithCityDefenceUnitsAndHiddenCoin()
	{
		PickMission("Monster");
		// Two more frames pass before the units and the coin are counted.
		GameHost.Frames(2);

		MissionScoreData score = MissionManager.missionData.missionScore;
		// cityHealth holds more than the buildings' 400. buildingsHealthAsPercentage is 1 at full
		// health, so it is a fraction, not a value from 0 to 100.
		Assert.Equal(400 + 50 + 20, score.cityHealth);
		Assert.Equal(400, score.buildingsHealth);
		Assert.Equal(1, score.buildingsHealthAsPercentage);
		Assert.Equal("Browser", CharacterManager.monsters.Single().monsterData.name);
		// Half the defence spots get a unit, rounded up: 2 of 4 turrets, 1 of 2 tanks.
		Assert.Equal(2, UnitManager.units.Count(u => u.GetComponent<Turret>() != null));
		Assert.Equal(1, UnitManager.units.Count(u => u.GetComponent<Tank>() != null));
		// Single fails if the level made any other pick-up. The coin must be the only one, and it
		// must sit exactly on the MonsterCoin_Dummy marker.
		PickUp coin = PickUpManager.pickUps.Select(p => p.GetComponent<PickUp>()).Single();
		Assert.Equal("PickUpMonsterCoin", coin.pickUpData.type);
		Assert.Equal(GameObject.Find("MonsterCoin_Dummy").transform.position, coin.transform.position);
	}

	[Fact]
	public void MonsterIntroductionBringsTheAiMonsterAfterTheMissionDelay()
	{
		PickMission("Man");
		Assert.True(GameHost.RunUntil(() => MissionManager.monsterIntroductionActive, 20));
		// The delay of 3 matches the 3.1 limit used below; the extra 0.1 absorbs frame steps. No
		// monster exists yet while the introduction runs.
		Assert.Equal(3, MissionManager.monsterIntroduction.delayToMonster);
		Assert.Empty(CharacterManager.monsters);

		GameHost.Frames(2);
		// Two frames into the introduction, the man's countdown label carries the approaching
		// text.
		Assert.Contains("MonsterApproachingText", Scripts.interfaceScript.gamePanelScript.viewportPanel.manCountdown.transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(GameHost.RunUntil(() => CharacterManager.monsters.Count == 1, 3.1f));
		// In a man mission the monster is driven by AI, and its name is kept in
		// GameData.monsterAI.
		Assert.True(CharacterManager.monsters[0].monsterData.AI);
		Assert.Equal("Browser", GameData.monsterAI);
		// While the monster appears, the overlay replaces the game panel and the mission isn't
		// active yet. Once the mission starts, the panels swap back and the introduction flag
		// drops.
		Assert.True(Scripts.interfaceScript.overlayPanel.activeSelf);
		Assert.False(Scripts.interfaceScript.gamePanel.activeSelf);
		Assert.False(MissionManager.missionActive);

		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
		Assert.False(MissionManager.monsterIntroductionActive);
		Assert.True(Scripts.interfaceScript.gamePanel.activeSelf);
		Assert.False(Scripts.interfaceScript.overlayPanel.activeSelf);
	}

	[Fact]
	public void PauseFreezesTheMissionAndResumeRetryOrQuitCarryOn()
	{
		PlayMission("Monster");
		Player system = ReInput.players.SystemPlayer;
		// These buttons belong to this scene's pause panel; after the retry below they must be
		// looked up again.
		Transform buttons = Scripts.interfaceScript.pausePanel.GetComponent<PausePanel>().centerAnchor.transform;

		Press(system, "Pause");
		Assert.True(Data.pause);
		Assert.True(Scripts.interfaceScript.pausePanel.activeSelf);
		Assert.False(Scripts.interfaceScript.gamePanel.activeSelf);
		int time = MissionManager.missionData.time;
		GameHost.Frames(30);
		// Over 30 paused frames the mission clock doesn't move.
		Assert.Equal(time, MissionManager.missionData.time);

		Scripts.interfaceScript.OnButton(buttons.Find("PauseResumeButton").gameObject);
		Assert.False(Data.pause);
		// Resume leaves the time scale at 1, and the clock runs again.
		Assert.Equal(1, Time.timeScale);
		GameHost.Frames(30);
		Assert.True(MissionManager.missionData.time > time);

		// Retrying gives back the attacks spent in the abandoned mission and loads the level again.
		int fireBalls = GameData.monsterInventory["FireBall"];
		// Zeroing the fireballs stands in for attacks spent in the mission. The retry must restore
		// the count read just above.
		GameData.monsterInventory["FireBall"] = 0;
		Press(system, "Pause");
		Scripts.interfaceScript.OnButton(buttons.Find("PauseRetryButton").gameObject);
		GameHost.Frames(1);
		Assert.Equal(fireBalls, GameData.monsterInventory["FireBall"]);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.False(Data.pause);
		// Right after the retry's load the old monster is gone. None exists until the Level scene
		// is made again below.
		Assert.Empty(CharacterManager.monsters);

		MissionScenes.Level();
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
		Press(system, "Pause");
		// The button is found through the current interface script, since the retry loaded a new
		// scene with its own pause panel.
		Scripts.interfaceScript.OnButton(Scripts.interfaceScript.pausePanel.GetComponent<PausePanel>().centerAnchor.transform.Find("PauseQuitButton").gameObject);
		GameHost.Frames(1);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		// Quitting from pause also leaves the time scale at 1 on the menu.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TutorialOfTheFirstManMissionWaitsForTheControlsAndSkippingItStartsTheMission()
	{
		PickMission("Man");
		// The flag is set on the prefab, so viewports made from it afterwards play the tutorial.
		Scripts.interfaceScript.gamePanelScript.viewportPanelPrefab.GetComponent<ViewportPanel>().playTutorial = true;
		Assert.True(GameHost.RunUntil(() => Scripts.interfaceScript.tutorialPanel.activeSelf, 20));
		Tutorial tutorial = Scripts.interfaceScript.gamePanelScript.viewportPanel.tutorial.GetComponent<Tutorial>();
		// During the tutorial the man already takes input, while the monster's introduction hasn't
		// started.
		Assert.True(CharacterManager.men[0].allowInput);
		Assert.False(MissionManager.monsterIntroductionActive);

		Assert.True(GameHost.RunUntil(() => tutorial.tutorialScene == 3, 10));
		// The text key is built from Data.inputSuffix, so the expected text depends on the input
		// in use.
		Assert.Equal("ManTutorial" + Data.inputSuffix + "3Text", tutorial.GetComponent<UILabel>().text);
		// Scene 3 waits for the player: 120 frames without input leave it at 3. A horizontal move
		// then moves it to 4 within 2.
		GameHost.Frames(120);
		Assert.Equal(3, tutorial.tutorialScene);
		CharacterManager.characters[0].player.SetAxis("Move Man Horizontal", 1);
		Assert.True(GameHost.RunUntil(() => tutorial.tutorialScene == 4, 2));
		// The axis is reset so the move isn't held into the steps that follow.
		CharacterManager.characters[0].player.SetAxis("Move Man Horizontal", 0);

		// UISelect skips the tutorial and hides it at once. The introduction follows within 1.1,
		// but not in that same frame.
		Press(ReInput.players.SystemPlayer, "UISelect");
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.False(MissionManager.monsterIntroductionActive);
		Assert.True(GameHost.RunUntil(() => MissionManager.monsterIntroductionActive, 1.1f));
	}

	private static void Wreck(string aName)
	{
		// Damage of 10000 wrecks the building at once, so callers read the result in the same
		// frame. The owner is read from monsters[0], so a monster must exist before this is
		// called.
		GameObject.Find(aName).GetComponent<Destructible>().Damage(new ProjectileData { damage = 10000, owner = CharacterManager.monsters[0].gameObject });
	}

	[Fact]
	public void ManVictoryPlantsTheFlagOnceAndEndsInTheResults()
	{
		PlayMission("Man");
		Monster monster = CharacterManager.monsters[0];
		Man man = CharacterManager.men[0];
		// Damage equal to the monster's full health, dealt to its head, kills it and starts the
		// man's end game.
		monster.Damage(monster.head, new ProjectileData { damage = monster.monsterData.health });
		Assert.True(GameHost.RunUntil(() => MissionManager.endGameActive, 10));
		Assert.Equal("VictoryMan", MissionManager.missionResult);
		Assert.False(MissionManager.missionActive);
		Assert.True(man.manEndGameActive);

		// The flag is planted on the ground at the man's feet; further than 3 away it is refused.
		GameHost.Frames(10);
		// Both rays are cast down from 5 above the ground. One starts over the man and one 10 to
		// the side, which is past the limit of 3.
		RaycastHit near, far;
		Physics.Raycast(new Ray(man.transform.position + Vector3.up * 5, Vector3.down), out near);
		Physics.Raycast(new Ray(man.transform.position + new Vector3(10, 5, 0), Vector3.down), out far);
		Assert.False(UnitManager.PlantFlag(far, far.normal, man.gameObject, false));
		Assert.True(UnitManager.PlantFlag(near, near.normal, man.gameObject, false));
		man.GetComponent<ManEndGame>().PlantFlag(near.point);
		Assert.True(GameHost.RunUntil(() => MissionManager.missionDone, 5));
		Assert.Equal(ManStateMachine.State.VICTORY, man.manStateMachine.state);
		GameHost.Frames(30);
		// After the victory the ManEndGame component has been removed. The end game is over, the
		// results panel shows, and mission 1 is recorded as completed for the man.
		Assert.Empty(man.GetComponents<ManEndGame>());
		Assert.False(MissionManager.endGameActive);
		Assert.True(Scripts.interfaceScript.resultsPanel.activeSelf);
		Assert.True(MissionManager.GetMissionProgress(1).manCompleted);
	}

	[Fact]
	public void MonsterVictoryRoarsWhenSpecialIsPressedAndEndsInTheResults()
	{
		PlayMission("Monster");
		Monster monster = CharacterManager.monsters[0];
		// Wrecking the one house is enough for the monster to win. The result is set at once, but
		// missionDone stays false and no results show for 60 frames.
		Wreck("BuildingHouse1_Prefab");
		Assert.Equal("VictoryMonster", MissionManager.missionResult);
		Assert.True(MissionManager.endGameActive);
		Assert.False(MissionManager.missionDone);
		GameHost.Frames(60);
		Assert.False(Scripts.interfaceScript.resultsPanel.activeSelf);

		// Pressing Special starts the victory roar and hides the game panel; only after that does
		// the mission finish.
		Press(CharacterManager.characters[0].player, "Special");
		Assert.False(Scripts.interfaceScript.gamePanel.activeSelf);
		Assert.Equal(MonsterStateMachine.State.VICTORY_ROAR, monster.monsterStateMachine.state);
		Assert.True(GameHost.RunUntil(() => MissionManager.missionDone, 5));
		Assert.True(Scripts.interfaceScript.resultsPanel.activeSelf);
		Assert.True(MissionManager.GetMissionProgress(1).monsterCompleted);
	}

	[Fact]
	public void CityDestroyedInAManMissionIsADefeatAndGameOverOffersRetry()
	{
		PlayMission("Man");
		// The same wreck in a man mission ends it at once as a defeat, with no end-game stage.
		// Mission 1 stays uncompleted for the man.
		Wreck("BuildingHouse1_Prefab");
		Assert.True(MissionManager.missionDone);
		Assert.Equal("DefeatMan", MissionManager.missionResult);
		Assert.False(MissionManager.GetMissionProgress(1).manCompleted);
		GameOver gameOver = Scripts.interfaceScript.gameOverPanel.GetComponent<GameOver>();
		Assert.True(gameOver.gameObject.activeSelf);
		// The retry button starts hidden. It appears within 5 after the defeat comment has shown,
		// which is checked 2*60 frames in.
		Assert.False(gameOver.retryButton.activeSelf);

		GameHost.Frames(2 * 60);
		Assert.StartsWith("DefeatManComment", gameOver.gameOverComment.transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(GameHost.RunUntil(() => gameOver.retryButton.activeSelf, 5));
		Assert.True(gameOver.quitButton.activeSelf);
		Scripts.interfaceScript.OnButton(gameOver.retryButton);
		GameHost.Frames(1);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		// Retry reloads Level, and no man exists until the scene is made again.
		Assert.Empty(CharacterManager.men);
	}

	[Fact]
	public void ResultsCountTheScoreShowTheChallengesAndUnlocksAndContinueToTheMenu()
	{
		PlayMission("Man");
		MissionManager.AddScore("Cash", 500, CharacterManager.characters[0]);
		MissionManager.EndMission("VictoryMan", false);
		InterfaceScript ui = Scripts.interfaceScript;
		Results results = ui.resultsPanel.GetComponent<Results>();
		UnlockPanel unlock = ui.unlockPanel.GetComponent<UnlockPanel>();

		// The results sequence stops on the unlock panel until OK is pressed; mission 1's victory
		// unlocks the Boat.
		Assert.True(GameHost.RunUntil(() => unlock.UnlockOKButton.activeInHierarchy, 30));
		Assert.Equal("Boat", unlock.item);
		Assert.Equal(Localization.Get("BoatName"), unlock.nameLabel.text);
		// Worked: a score of 500 plus the reward of 1000 gives a total of 1500. The perfect-score
		// challenge compares that total with 25000, so it stays locked.
		Assert.Equal(ui.GetMoney(500), results.scoreHeader.transform.Find("ScoreValue").GetComponent<UILabel>().text);
		Assert.Equal(ui.GetMoney(1000), results.rewardHeader.transform.Find("RewardValue").GetComponent<UILabel>().text);
		Assert.Equal(ui.GetMoney(1500), results.totalHeader.transform.Find("TotalManValue").GetComponent<UILabel>().text);
		Assert.Equal("1500 / 25000", results.perfectScore.transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(results.perfectScore.transform.Find("Locked").gameObject.activeSelf);
		// The mission has one coin, and it wasn't found.
		Assert.Equal("0 / 1", results.coinFound.transform.Find("Label").GetComponent<UILabel>().text);
		// The time challenge is open, because the quick win beat the time.
		Assert.False(results.timeBeaten.transform.Find("Locked").gameObject.activeSelf);
		Assert.True(results.newHighScore.activeSelf);

		ui.OnButton(unlock.UnlockOKButton);
		Assert.True(GameHost.RunUntil(() => results.sequenceDone, 5));
		// Once the sequence is done, the unlocked list is empty.
		Assert.Empty(GameData.unlockedList);
		Assert.True(results.resultsContinueButton.activeSelf);
		// In a single mission only Continue shows; next match belongs to the split-screen series.
		Assert.False(results.resultsNextMatchButton.activeSelf);
		ui.OnButton(results.resultsContinueButton);
		GameHost.Frames(1);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void VictoryRecordsTheProgressPaysTheTotalUnlocksTheNextMissionAndSavesIt()
	{
		PlayMission("Man");
		MissionManager.AddScore("Cash", 500, CharacterManager.characters[0]);
		int time = MissionManager.missionData.time;
		MissionManager.EndMission("VictoryMan", false);

		// The checks come after a second boot with true, so the progress, money and unlocks must
		// outlast it.
		GameHost.Boot(true);
		MissionProgressData progress = MissionManager.GetMissionProgress(1);
		Assert.True(progress.manCompleted);
		// A total of 1500 is below 25000, so there is no perfect score. The high score and the
		// money both equal that total. The best time must lie within 20 of the clock read before
		// EndMission.
		Assert.False(progress.manPerfectScore);
		Assert.True(progress.manTimeBeaten);
		Assert.Equal(1500, progress.manHighscore);
		Assert.InRange(progress.manBestTime, time, time + 20);
		Assert.Equal(1500, GameData.manMoney);
		Assert.Contains("Mission2", GameData.unlockedManMissions);
		// Here manMission moves to 2, whereas a bare NextManMission unlock leaves it at 1 in the
		// unlock test.
		Assert.Equal(2, GameData.manMission);
		Assert.Contains("Boat", GameData.unlockedUnits);
		Assert.Contains("ManMission2", GameData.newList);
	}

	[Fact]
	public void SplitScreenSeriesGivesEachPlayerAViewAndNamesTheWinnerAfterTheLastMatch()
	{
		GameHost.Boot();
		SplitscreenSettings settings = ProfileManager.settingsData.splitscreenSettings;
		settings.splitScreenView = SplitscreenSettings.SplitScreenViews.Horizontal;
		// Best out of 3, given as a string. The series goes to a third match here because the
		// first two are split.
		settings.splitScreenBestOutOf = "3";
		StartSplitscreen();
		Assert.True(GameData.localMultiplayer);
		InterfaceScript ui;

		// The monster dies in the first and third matches, the man in the second.
		foreach (string result in new[] { "DeathMonster", "DeathMan", "DeathMonster" })
		{
			MissionScenes.Level();
			Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
			ui = Scripts.interfaceScript;
			Assert.Equal(MissionData.Types.LocalMultiplayer, MissionManager.missionData.type);
			Assert.False(CharacterManager.monsters.Single().monsterData.AI);
			// The horizontal view stacks two viewports with the first on top. The first camera
			// takes the upper half: y 0.5, height 0.5.
			Assert.Equal(new[] { ViewportPanel.viewportLayoutTypes.Top, ViewportPanel.viewportLayoutTypes.Bottom }, ui.gamePanelScript.viewportPanels.Select(v => v.viewportLayoutType));
			Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), CharacterManager.characters[0].camera.GetComponent<Camera>().rect);

			MissionManager.EndMission(result);
			Assert.True(MissionManager.missionDone);
			Results results = ui.resultsPanel.GetComponent<Results>();
			Assert.True(GameHost.RunUntil(() => results.sequenceDone, 20));
			// Next match shows only while the series goes on. After the last match it stays
			// hidden, so the final results remain for the checks below.
			if (results.resultsNextMatchButton.activeSelf)
			{
				// Man's wins come first: 1 - 0 after the monster's death, then 1 - 1 after the
				// man's.
				Assert.Equal(result == "DeathMonster" ? "1 - 0" : "1 - 1", results.totalMatchesValue.text);
				ui.OnButton(results.resultsNextMatchButton);
				GameHost.Frames(1);
			}
		}

		Results last = Scripts.interfaceScript.resultsPanel.GetComponent<Results>();
		Assert.Equal("2 - 1", last.totalMatchesValue.text);
		// Worked: two monster deaths against one man's death give 2 - 1 to the man, and the result
		// label turns blue.
		Assert.Equal("VictoryMan", last.splitscreenResultTotal);
		Assert.Equal(Color.blue, last.splitscreenResult.GetComponent<UILabel>().color);
		Assert.True(last.resultsRetryMatchButton.activeSelf && last.resultsQuitButton.activeSelf);
		// The match and win counters are back at zero once the final results show, so Retry starts
		// a new series.
		Assert.Equal(0, GameData.matches + GameData.manMatchWins + GameData.monsterMatchWins);

		// Retry starts a new series.
		Scripts.interfaceScript.OnButton(last.resultsRetryMatchButton);
		GameHost.Frames(1);
		MissionScenes.Level();
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
		Assert.Equal(MissionData.Types.LocalMultiplayer, MissionManager.missionData.type);
	}

	[Fact]
	public void AiMonsterHuntsTheClosestBuildingWithTheBehaviourOfTheManDifficulty()
	{
		PickMission("Man");
		// The difficulty is set after the pick but before the mission runs. The AI then uses the
		// cooldown of 5 that comes with Hard.
		GameData.manDifficulty = "Hard";
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 40));
		MonsterAIInput ai = CharacterManager.monsters[0].GetComponent<MonsterAIInput>();
		Assert.Equal(5, ai.behaviorData.coolDownTime);
		GameObject house = GameObject.Find("BuildingHouse1_Prefab");
		Assert.Same(house, ai.target);
		// By the time the mission is running, the monster is already more than 5 closer to the
		// house than its spawn marker is.
		Assert.True(Vector3.Distance(ai.transform.position, house.transform.position) < Vector3.Distance(GameObject.Find("MonsterSpawn1_Dummy").transform.position, house.transform.position) - 5);
		// The monster then switches to either attack within 10.
		Assert.True(GameHost.RunUntil(() => ai.state == MonsterAIInput.State.ATTACK_PRIMARY || ai.state == MonsterAIInput.State.ATTACK_SECONDARY, 10));
	}

	[Fact]
	public void ADestroyedAttackersDamageLeavesTheAiMonstersThreatTotalAndItsTypeShare()
	{
		MonsterThreatData threat = new MonsterThreatData();
		GameObject jet = new GameObject("Jet");
		jet.AddComponent<Unit>().unitData = new UnitData { specification = UnitData.Specifications.Aerial };
		GameObject tank = new GameObject("Tank");
		tank.AddComponent<Unit>().unitData = new UnitData { specification = UnitData.Specifications.Ground };
		// Worked: 30 comes from the jet, and then the jet is destroyed. The next update leaves the
		// destroyed sender out, so the total is the tank's 10 alone. The share goes entirely to
		// ground: aerial 0, ground 1.
		threat.UpdateData(new ProjectileData { sender = jet, damage = 30 });
		Object.DestroyImmediate(jet);
		threat.UpdateData(new ProjectileData { sender = tank, damage = 10 });
		Assert.Equal(10, threat.totalDamage);
		Assert.Equal(0, threat.aerial);
		Assert.Equal(1, threat.ground);
		Assert.Same(tank, threat.mostAnnoyingTarget.attacker);
	}

	[Fact]
	public void TestModePlaysEachMissionWithAnAiMonsterAndLogsItsResult()
	{
		// A test run is asked for on the menu: the generator makes each mission in turn.
		GameHost.Boot();
		List<string> exceptions = new List<string>();
		// Unity reports exceptions thrown in its callbacks through the log rather than into the
		// test, so they are gathered here and checked at the end.
		Application.LogCallback onLog = (aMessage, aStackTrace, aType) => { if (aType == LogType.Exception) exceptions.Add(aMessage + "\n" + aStackTrace); };
		Application.logMessageReceived += onLog;
		TestManager.Initialize();
		MissionScenes.Menu().StartGenerator();
		foreach (int mission in new[] { 1, 2, 3 })
		{
			GameHost.Frames(1);
			MissionScenes.Level();
			Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
			Assert.Equal(mission, MissionManager.missionData.number);
			// In test mode the man's object is inactive, an AI monster plays, and a _TestHelper
			// object exists.
			Assert.False(CharacterManager.men[0].gameObject.activeSelf);
			Assert.True(CharacterManager.monsters.Single().monsterData.AI);
			Assert.NotNull(GameObject.Find("_TestHelper"));
			// Each wreck ends the mission and moves GameData.mission on; the loop's next pass
			// expects that number.
			Wreck("BuildingHouse1_Prefab");
			Assert.Equal(mission + 1, GameData.mission);
		}
		GameHost.Frames(1);
		// The handler is removed before asserting, so a failure doesn't leave it attached.
		Application.logMessageReceived -= onLog;
		Assert.Empty(exceptions);
		TestManager.Reset();
		// The newest .txt file in TestData, by write time, is read as the run's log.
		string log = File.ReadAllText(new DirectoryInfo(Application.dataPath + "/TestData").GetFiles("*.txt").OrderBy(f => f.LastWriteTime).Last().FullName);
		Assert.Contains("Started Mission 1", log);
		Assert.Contains("City Was Amsterdam", log);
		Assert.Contains("Result was DefeatMan", log);
		Assert.Contains("City Was Paris", log);
	}

	[Fact]
	public void UnlocksFollowTheSideTheMissionsAvailableAndTheirProgress()
	{
		GameHost.Boot();
		GameData.mission = 1;
		// With mission 1 current and mission 2 marked done, NextManMission adds Mission2 but
		// leaves manMission at 1.
		MissionManager.GetMissionProgress(2).manCompleted = true;
		UnlockManager.Unlock("NextManMission");
		Assert.Contains("Mission2", GameData.unlockedManMissions);
		Assert.Equal(1, GameData.manMission);
		GameData.mission = 30;
		// From mission 30, no Mission31 is added.
		UnlockManager.Unlock("NextManMission");
		Assert.DoesNotContain("Mission31", GameData.unlockedManMissions);
		// Before the side is set to Monster, unlocking Kong has no effect.
		UnlockManager.Unlock("Kong");
		Assert.DoesNotContain("Kong", GameData.unlockedMonsters);
		MissionManager.GetMissionProgress(2).manPerfectScore = true;
		// The TimeBeaten check reads only the time flag; a perfect score alone doesn't pass it.
		Assert.False(UnlockManager.CheckMissionProgress("TimeBeaten", "Man", 2, 2));
		MissionManager.GetMissionProgress(2).manTimeBeaten = true;
		Assert.True(UnlockManager.CheckMissionProgress("TimeBeaten", "Man", 2, 2));

		GameData.manOrMonster = "Monster";
		GameData.mission = 1;
		// On the monster side, NextUnit for mission 1 adds two entries to the unlocked list,
		// MissileTurret and HeavyTank. The list keeps the order of the Unlock calls.
		UnlockManager.Unlock("NextUnit");
		UnlockManager.Unlock("ToxicBall");
		UnlockManager.Unlock("Kong");
		Assert.Contains("MissileTurret", GameData.unlockedUnits);
		Assert.Contains("ToxicBall", GameData.unlockedSpecialAttacks);
		Assert.Contains("Kong", GameData.unlockedMonsters);
		// Unlocking a monster also makes it the monster the user plays.
		Assert.Equal("Kong", GameData.monsterUser);
		Assert.Equal(new[] { "MissileTurret", "HeavyTank", "ToxicBall", "Kong" }, GameData.unlockedList);
	}

	[Fact]
	public void ScoreRulesGiveTheTotalThatTheChallengesAndRecordsAreCheckedWith()
	{
		GameHost.Boot();
		// A bare InterfaceScript is enough here; its checks read the static mission and progress
		// state.
		InterfaceScript ui = new GameObject().AddComponent<InterfaceScript>();
		GameData.manOrMonster = "Monster";
		MissionData mission = MissionManager.GetMissionData(1);
		MissionManager.currentMissionProgress = MissionManager.GetMissionProgress(1);
		CharacterData monster = new CharacterData { type = CharacterManager.Types.Monster };
		MissionManager.AddScore("Civilian", 500, monster, false);
		MissionManager.AddScore("PickUpMonsterCash", 4000, monster, false);
		MissionManager.AddScore("Building", 19990, monster, false);

		// A civilian gives 10, cash goes to the bonus; the mission's reward is 1000.
		Assert.Equal(20000, GameData.monsterScore);
		Assert.Equal(25000, ui.TotalScore());
		Assert.True(ui.CheckPerfectScore());
		MissionManager.currentMissionProgress.monsterHighscore = 25000;
		// A high score equal to the total doesn't count as a new one; it has to be beaten.
		Assert.False(ui.CheckHighscore());
		mission.time = 300000;
		// A time of exactly 300000 beats the limit and 300001 doesn't, so the limit is inclusive.
		// The best time is beaten against the record after boot, but not against a record of
		// 250000.
		Assert.True(ui.CheckTimeBeaten());
		Assert.True(ui.CheckBestTime());
		MissionManager.currentMissionProgress.monsterBestTime = 250000;
		Assert.False(ui.CheckBestTime());
		mission.time = 300001;
		Assert.False(ui.CheckTimeBeaten());

		// Once the mission is done, further score is ignored, and the monster score stays at
		// 20000.
		MissionManager.missionDone = true;
		MissionManager.AddScore("Building", 100, monster, false);
		Assert.Equal(20000, GameData.monsterScore);
	}
}
