/*
 * The tests drive the stub Input one frame at a time: key taps, input strings, mouse clicks and
 * named buttons. Each test first builds a minimal menu with BootMenu, or a running mission with
 * StartMission, and then reads the static GameData, ProfileManager and MissionManager state. Where
 * a cheat must also be saved, the test boots again with the save kept and checks the reloaded
 * values. Tap and Click give every press one frame down and one frame up, so the game sees both
 * the press and the release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cheat text typed on the menu, the menu cheats and the medal cheats; the streamer unlock by
/// clicking a menu figure; the in-level cheats.
/// </summary>
public class CheatTests
{
	[Fact]
	public void TypingTheCheatTextOnTheMenuEnablesCheats()
	{
		InterfaceScript ui = BootMenu();
		// The sound is muted first because enabling cheats is expected to turn it back on.
		Data.muteAllSound = true;

		// The cheat word is split over three frames, and Enter comes only in the last one.
		Type("xformis", "thebest", "\r");

		Assert.True(Data.cheats);
		Assert.False(Data.muteAllSound);
		DialogPanelScript dialogs = ui.dialogPanel.GetComponent<DialogPanelScript>();
		Assert.True(ui.dialogPanel.activeSelf);
		Assert.Equal("Custom", dialogs.currentDialog);
		Assert.Equal("CHEATS ENABLED!", dialogs.customHeaderTextComponent.text);
	}

	// The text of each frame: Enter clears a wrong word, more than 14 letters in one frame clear
	// the buffer, a letter too many spoils the word, and only the menu reads it.
	[Theory]
	[InlineData(true, true, new[] { "xformisthebest\r" })]
	[InlineData(true, true, new[] { "oops\r", "xformisthebest", "\r" })]
	[InlineData(true, true, new[] { "fifteen letters", "xformisthebest", "\r" })]
	[InlineData(false, true, new[] { "xformisthebes", "tt", "\r" })]
	[InlineData(false, false, new[] { "xformisthebest", "\r" })]
	public void OnlyTheWholeCheatTextOnTheMenuFollowedByEnterCounts(bool anEnabled, bool aMenuOpen, string[] someFrames)
	{
		InterfaceScript ui = BootMenu();
		// Opening the Settings panel takes the menu off screen, so the typed word must be ignored.
		if (!aMenuOpen)
		{
			MenuTests.Open(ui, "Settings");
		}

		// "fifteen letters" is 15 characters, space included, so it clears the buffer before the
		// word is typed. "xformisthebes" followed by "tt" makes "xformisthebestt", one letter too
		// many, so the later Enter finds no match.
		Type(someFrames);

		Assert.Equal(anEnabled, Data.cheats);
	}

	[Fact]
	public void MenuCheatKeysWorkInDebugModeAndUnlockEverything()
	{
		InterfaceScript ui = BootMenu();
		int money = GameData.manMoney;
		int coins = GameData.monsterCoins;

		// Without debug mode, Alpha0 must leave the unlocked list a separate instance from the
		// available one.
		Tap(KeyCode.Alpha0);
		Assert.NotSame(GameData.availableManMissions, GameData.unlockedManMissions);

		ProfileManager.settingsData.gameSettings.debugMode = true;
		// Six keys, each tapped over two frames. The asserts check that both sides' unlocked
		// missions now share the available list's instance, the three unlock lists gained entries,
		// the man's money rose by 100000 and the monster coins by 1.
		Tap(KeyCode.Alpha0, KeyCode.Alpha9, KeyCode.Alpha8, KeyCode.Alpha7, KeyCode.Q, KeyCode.R);

		Assert.Same(GameData.availableManMissions, GameData.unlockedManMissions);
		Assert.Same(GameData.availableMonsterMissions, GameData.unlockedMonsterMissions);
		Assert.Contains("SharkBoy", GameData.unlockedMonsters);
		Assert.Contains("Minions", GameData.unlockedSpecialAttacks);
		Assert.Contains("SupplyDrop", GameData.unlockedUnits);
		Assert.Equal(money + 100000, GameData.manMoney);
		// Only the end of the label is compared, so text may come before the separated amount.
		Assert.EndsWith(GenericFunctionsScript.AddSeparatorInInt(GameData.manMoney, ","), ui.manMoneyLabel.text);
		Assert.Equal(coins + 1, GameData.monsterCoins);
		Assert.Equal(GameData.monsterCoins.ToString(), ui.monsterCoinsLabel.text);
	}

	[Fact]
	public void MissionAndRetroCheatsCompleteTheMissionUnlockARetroModeAndSave()
	{
		BootMenu();
		ProfileManager.settingsData.gameSettings.debugMode = true;
		GameData.manOrMonster = "Man";
		GameData.mission = 1;
		int retroModes = ProfileManager.profileData.profileGameData.unlockedRetroModes.Count;

		// With side Man and mission 1 set, U and M are expected to complete that mission and give
		// medal 1. The reboot then shows both were saved, along with one more retro mode.
		Tap(KeyCode.U, KeyCode.M);

		Assert.True(MissionManager.GetMissionProgress(1).manCompleted);
		Assert.True(Scripts.medalsManager.IsMedalObtained(1));
		GameHost.Boot(aKeepSave: true);
		Assert.True(MissionManager.GetMissionProgress(1).manCompleted);
		Assert.Equal(1, GameData.medalProgression["Medal1"]);
		Assert.Equal(retroModes + 1, ProfileManager.profileData.profileGameData.unlockedRetroModes.Count);
	}

	[Theory]
	[InlineData("Man", "SupplyDrop")]
	[InlineData("Monster", "Blob")]
	public void ThirtyMissionsCheatCompletesAndUnlocksTheSidesThirtyMissionsAndSavesThem(string aSide, string aLastUnlock)
	{
		// Back on the menu after a mission, the cheat gives each mission's unlocks as well.
		StartMission(aSide);
		// Pressing the pause panel's quit button and rebuilding the menu scene puts the game back
		// on the menu after a mission, which is the case named in the comment above.
		Scripts.interfaceScript.OnButton(Scripts.interfaceScript.pausePanel.GetComponent<PausePanel>().centerAnchor.transform.Find("PauseQuitButton").gameObject);
		GameHost.Frames(1);
		MissionScenes.Menu();
		GameHost.Frames(1);

		Tap(KeyCode.T);

		GameHost.Boot(aKeepSave: true);
		bool man = aSide == "Man";
		// Missions 1 to 30 of the chosen side are completed after the reboot. Equal compares list
		// contents, so the side's unlocked missions must match the available ones, while the other
		// side keeps only "Mission1".
		Assert.All(Enumerable.Range(1, 30), i => Assert.True(man ? MissionManager.GetMissionProgress(i).manCompleted : MissionManager.GetMissionProgress(i).monsterCompleted));
		Assert.Equal(GameData.availableManMissions, man ? GameData.unlockedManMissions : GameData.unlockedMonsterMissions);
		Assert.Equal(new[] { "Mission1" }, man ? GameData.unlockedMonsterMissions : GameData.unlockedManMissions);
		Assert.Equal(30, man ? GameData.manMission : GameData.monsterMission);
		Assert.Contains(aLastUnlock, man ? GameData.unlockedUnits : GameData.unlockedMonsters);
	}

	[Fact]
	public void MedalCheatKeysGiveTheShownPagesMedalsInsteadOfTheMenuCheats()
	{
		InterfaceScript ui = BootMenu();
		ProfileManager.settingsData.gameSettings.debugMode = true;
		// The medals page gets an overview panel with no labels, so opening Achievements gives the
		// medal keys a page to act on.
		ui.achievementsPanel.AddComponent<MedalsOverviewPanel>().medalLabels = new UILabel[0];
		MenuTests.Open(ui, "Achievements");
		List<string> units = GameData.unlockedUnits;

		// Alpha7 sets the man's money to 1000000 and gives achievement 7. The unlocked units list
		// stays the same instance, so the menu cheat did not run as well.
		Tap(KeyCode.Alpha7);
		Assert.Equal(1000000, GameData.manMoney);
		Assert.True(Scripts.medalsManager.IsMedalObtained((int)MedalsManager.Medal.MAN_ACHIEVEMENT_7));
		Assert.Same(units, GameData.unlockedUnits);

		// UISelectRight held for one frame turns to the next page. There, Alpha9 counts Medal19,
		// ten on from the Medal9 of the first page.
		InputManager.systemPlayer.SetButton("UISelectRight", true);
		GameHost.Frames(1);
		InputManager.systemPlayer.SetButton("UISelectRight", false);
		Tap(KeyCode.Alpha9);
		Assert.Equal(1, GameData.medalProgression["Medal19"]);
		Assert.Equal(0, GameData.medalProgression["Medal9"]);
	}

	[Fact]
	public void ExplodingTheSecondToLastMenuFigureUnlocksEverythingForStreamers()
	{
		InterfaceScript ui = BootMenu();
		// Three figures stand at x 0, 3 and 6, and the camera at (0, 0, -10) faces along z toward
		// Figure0 under the centred mouse.
		Camera camera = Figures(3);
		GameObject figure = GameObject.Find("Figure0");

		// Three clicks on Figure0 blow it up and leave a gib, but they unlock nothing: the money
		// is still not 1000000.
		Click(3);
		Assert.True(figure == null);
		Assert.NotNull(GameObject.Find("Gib_Prefab"));
		Assert.NotEqual(1000000, GameData.manMoney);

		// Moving the camera to x 3 puts Figure1, the second to last of the three, under the mouse;
		// its three clicks unlock everything.
		camera.transform.position = new Vector3(3, 0, -10);
		Click(3);
		Assert.Equal("UNLOCKED EVERYTHING!", ui.dialogPanel.GetComponent<DialogPanelScript>().customHeaderTextComponent.text);
		Assert.Same(GameData.availableManMissions, GameData.unlockedManMissions);
		Assert.Contains("Mecha", GameData.unlockedMonsters);
		Assert.Equal(1000000, GameData.monsterMoney);
		Assert.Equal(30, GameData.manCoins);
		// Saving is off, so the unlocks never reach the profile.
		string profile = Path.Combine(GameHost.saveFolder, "Profile.json");
		// The profile text, or null when there is no file, must be the same before and after
		// SaveUserProfile.
		string saved = File.Exists(profile) ? File.ReadAllText(profile) : null;
		ProfileManager.SaveUserProfile();
		Assert.Equal(saved, File.Exists(profile) ? File.ReadAllText(profile) : null);
	}

	[Fact]
	public void ClicksFurtherApartThanThreeTenthsOfASecondStartTheCountAgain()
	{
		BootMenu();
		Figures(2);
		GameObject figure = GameObject.Find("Figure0");

		// A single click followed by 20 idle frames, three times over; the test expects the idle
		// frames to exceed the allowed gap, so Figure0 survives. Three clicks in a row then
		// explode it.
		for (int i = 0; i < 3; i++)
		{
			Click(1);
			GameHost.Frames(20);
		}
		Assert.True(figure != null);

		Click(3);
		Assert.True(figure == null);
	}

	[Fact]
	public void LevelCheatKeysMoveTheCameraAndFogGivePickUpsCallStrikesAndKillTheMonster()
	{
		StartMission("Man");
		Man man = CharacterManager.men[0];
		Monster monster = CharacterManager.monsters[0];

		// Two KeypadPlus taps and one KeypadMinus tap must leave the fog end distance 100 further
		// out in total.
		float fog = RenderSettings.fogEndDistance;
		Tap(KeyCode.KeypadPlus, KeyCode.KeypadPlus, KeyCode.KeypadMinus);
		Assert.Equal(fog + 100, RenderSettings.fogEndDistance);

		// Keypad8 is expected to aim the camera at the north dummy with that camera's field of
		// view, and to turn the interface camera off.
		Tap(KeyCode.Keypad8);
		GameObject north = GameObject.Find("NorthCamera_Dummy");
		Assert.Same(north, CameraManager.GetSetting("target"));
		Assert.Equal(north.GetComponent<Camera>().fieldOfView, (float)CameraManager.GetSetting("fov"));
		Assert.False(Scripts.interfaceScript.interfaceCamera.enabled);
		// V, or a pad's right stick press, toggles the interface camera.
		Tap(KeyCode.V);
		Assert.True(Scripts.interfaceScript.interfaceCamera.enabled);
		// The pad button is held one frame and released the next, as Tap does for keys.
		Input.SetButton("RightAnalogButton", true);
		GameHost.Frames(1);
		Input.SetButton("RightAnalogButton", false);
		GameHost.Frames(1);
		Assert.False(Scripts.interfaceScript.interfaceCamera.enabled);

		Tap(KeyCode.O);
		Assert.False(man.manStateMachine.bip.activeSelf);

		// Alpha6 gives the man full health. Shift with Alpha1 selects the Shotgun, and Alpha1
		// alone then selects the HeavyGun.
		Tap(KeyCode.Alpha6);
		Assert.True(man.manData.healthMax);
		Input.SetKey(KeyCode.LeftShift, true);
		Tap(KeyCode.Alpha1);
		Input.SetKey(KeyCode.LeftShift, false);
		Assert.Equal("Shotgun", man.manData.weapon);
		Tap(KeyCode.Alpha1);
		Assert.Equal("HeavyGun", man.manData.weapon);

		// With cheats on, even without debug mode, Left Alt, a number and Fire call a strike where
		// the man aims.
		ProfileManager.settingsData.gameSettings.debugMode = false;
		ProfileManager.settingsData.gameSettings.cheats = true;
		// Alt and 2 are held one frame before Fire is pressed and released, then let go. The
		// weapon staying HeavyGun shows that the 2 under Alt picks a strike rather than a weapon.
		Input.SetKey(KeyCode.LeftAlt, true);
		Input.SetKey(KeyCode.Alpha2, true);
		GameHost.Frames(1);
		man.controller.playerInput.SetButton("Fire", true);
		GameHost.Frames(1);
		man.controller.playerInput.SetButton("Fire", false);
		Input.SetKey(KeyCode.LeftAlt, false);
		Input.SetKey(KeyCode.Alpha2, false);
		GameHost.Frames(1);
		Assert.Contains(LevelAttackManager.availableAttacks, attack => attack.key == "Artillery" && attack.calledManually);
		Assert.Equal("HeavyGun", man.manData.weapon);
		// Debug mode is turned back on for the K cheat below.
		ProfileManager.settingsData.gameSettings.debugMode = true;

		Tap(KeyCode.K);
		Assert.True(monster.monsterData.dead);
		// The victory follows the monster's death over some frames, so RunUntil waits, up to its
		// limit of 10.
		Assert.True(GameHost.RunUntil(() => MissionManager.missionResult == "VictoryMan", 10));
	}

	[Fact]
	public void MonsterCheatKeysScaleTheMonsterWithinItsLimitsAndWin()
	{
		StartMission("Monster");
		MonsterData monsterData = Scripts.monsterScript.monsterData;

		// Each scale starts just inside a limit so one tap would pass it. The results stop at 0.1
		// and 10, checked to four decimals.
		monsterData.scale = 0.15f;
		Tap(KeyCode.LeftBracket);
		Assert.Equal(0.1f, monsterData.scale, 4);
		monsterData.scale = 9.95f;
		Tap(KeyCode.RightBracket);
		Assert.Equal(10f, monsterData.scale, 4);

		Tap(KeyCode.K);
		Assert.Equal("VictoryMonster", MissionManager.missionResult);
	}

	[Theory]
	[InlineData(KeyCode.L, "DefeatMan")]
	[InlineData(KeyCode.Quote, "DeathMonster")]
	public void LossCheatKeysEndTheMissionOnTheGameOverScreen(KeyCode aKey, string aResult)
	{
		StartMission("Man");

		// L ends the mission as "DefeatMan" and Quote as "DeathMonster"; both must set missionDone
		// and show the game over panel.
		Tap(aKey);

		Assert.Equal(aResult, MissionManager.missionResult);
		Assert.True(MissionManager.missionDone);
		Assert.True(Scripts.interfaceScript.gameOverPanel.activeSelf);
	}

	/// <summary>
	/// Boots and opens the menu; the scene's palette and dialog panel with its "Custom" dialog.
	/// </summary>
	private static InterfaceScript BootMenu()
	{
		GameHost.Boot();
		// Clearing the mission data and the active flag makes the menu open as it does outside a
		// mission.
		MissionManager.missionData = null;
		MissionManager.missionActive = false;
		GameObject palette = new GameObject("Palette");
		// The palette object stays inactive until its palette is assigned, so the script's Awake
		// and OnEnable already see it.
		palette.SetActive(false);
		palette.AddComponent<PaletteScript>().palette = new Palette();
		palette.SetActive(true);

		InterfaceScript ui = MissionScenes.Menu();
		DialogPanelScript dialogs = ui.dialogPanel.AddComponent<DialogPanelScript>();
		MissionScenes.Ui(ui.dialogPanel, "Background", "Dialogs/MonsterSelect");
		// The custom dialog's object is the parent of the last part built, and its header,
		// description and background are wired from its children.
		GameObject custom = MissionScenes.Ui(ui.dialogPanel, "Dialogs/Custom/Header", "Dialogs/Custom/Description", "Dialogs/Custom/HeaderBackground").transform.parent.gameObject;
		dialogs.customHeaderTextComponent = custom.transform.Find("Header").GetComponent<UILabel>();
		dialogs.customDescriptionTextComponent = custom.transform.Find("Description").GetComponent<UILabel>();
		dialogs.customHeaderBackgroundSprite = custom.transform.Find("HeaderBackground").GetComponent<UISprite>();
		// One frame lets the new objects start before StartMenu, and one more lets the menu show.
		GameHost.Frames(1);
		ui.StartMenu();
		GameHost.Frames(1);
		return ui;
	}

	/// <summary>
	/// Mission 1 of the side started from the menu in debug mode and running; the city icon cameras prefab
	/// holds the north camera dummy, the weapon prefabs their muzzle dummy.
	/// </summary>
	private static void StartMission(string aSide)
	{
		InterfaceScript menu = BootMenu();
		ProfileManager.settingsData.gameSettings.debugMode = true;
		GameObject missionPanel = aSide == "Man" ? menu.manMissionPanel : menu.monsterMissionPanel;
		// The side's mission panel is opened and Mission1 clicked on its map. Then the prefab
		// parts the cheats use are added: the north camera dummy with its Camera, and a muzzle
		// dummy on each weapon.
		MenuTests.Open(menu, aSide + "Mission");
		MenuTests.Click(missionPanel.GetComponent<MissionPanel>().map.transform.Find("Mission1").gameObject);
		GameHost.Frames(1);
		MissionScenes.PrefabPart(Resources.Load<GameObject>("Prefabs/MenuSetting/CityIconsRenderCams_Prefab"), "NorthCamera_Dummy", typeof(Camera));
		MissionScenes.PrefabChildren("Man/Weapons/ManShotgun_Prefab", "MuzzleFlash_Dummy");
		MissionScenes.PrefabChildren("Man/Weapons/ManHeavyGun_Prefab", "MuzzleFlash_Dummy");
		MissionScenes.Level();
		// The level counts as running once the mission is active and a monster exists; RunUntil
		// gives up at its limit of 30.
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive && CharacterManager.monsters.Count > 0, 30));
	}

	/// <summary>
	/// The menu prefab's figures ("Figure0", "Figure1"...) 3 apart, and the menu camera looking at the
	/// first; the gib prefab has its rigidbody.
	/// </summary>
	private static Camera Figures(int aCount)
	{
		// The gib prefab gets a Rigidbody if it has none, so an exploded figure's gibs have one.
		GameObject gib = xResources.Load<GameObject>("Prefabs/Effects/Misc/Gib_Prefab");
		if (gib.GetComponent<Rigidbody>() == null) gib.AddComponent<Rigidbody>();
		// The parent is named as an instance of the menu misc prefab would be.
		GameObject menuMisc = new GameObject("MenuMisc_Prefab(Clone)");
		for (int i = 0; i < aCount; i++)
		{
			GameObject figure = new GameObject("Figure" + i);
			figure.transform.SetParent(menuMisc.transform, false);
			// SetParent above kept the local values, so each figure sits 3 units along x: 0, 3, 6
			// and so on.
			figure.transform.localPosition = new Vector3(3 * i, 0, 0);
			figure.AddComponent<ClickToExplode>();
		}
		Camera camera = new GameObject("MenuCamera").AddComponent<Camera>();
		// The MainCamera tag marks this as the scene's main camera.
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		// With the 1920 by 1080 screen, the mouse sits at (960, 540), the screen's centre.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		return camera;
	}

	/// <summary>
	/// Each click is one frame with the left button down and one with it up, so three clicks take
	/// six frames.
	/// </summary>
	private static void Click(int aTimes)
	{
		for (int i = 0; i < aTimes; i++)
		{
			Input.SetMouseButton(0, true);
			GameHost.Frames(1);
			Input.SetMouseButton(0, false);
			GameHost.Frames(1);
		}
	}

	/// <summary>
	/// Types the text of each frame in turn, with a key held.
	/// </summary>
	private static void Type(params string[] someFrames)
	{
		// The key is released after the last text, and one more frame runs so that release is
		// seen.
		Input.SetKey(KeyCode.X, true);
		foreach (string text in someFrames)
		{
			Input.SetInputString(text);
			GameHost.Frames(1);
		}
		Input.SetKey(KeyCode.X, false);
		GameHost.Frames(1);
	}

	/// <summary>
	/// Each key is down for one frame and up for the next, so tapping three keys runs six frames.
	/// </summary>
	internal static void Tap(params KeyCode[] someKeys)
	{
		foreach (KeyCode key in someKeys)
		{
			Input.SetKey(key, true);
			GameHost.Frames(1);
			Input.SetKey(key, false);
			GameHost.Frames(1);
		}
	}
}
