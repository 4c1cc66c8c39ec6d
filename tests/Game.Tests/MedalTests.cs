using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 39: medals and achievements (progress, obtained once, the overview, the save, the report to
/// Steam). Job 48: the Steam stats, achievements and leaderboards tester over the Steamworks
/// stand-in.
/// </summary>
public class MedalTests : IDisposable
{
	private Application.LogCallback reportsHandler;

	public void Dispose()
	{
		Application.logMessageReceived -= reportsHandler;
	}

	[Fact]
	public void Job39_MedalIsCountedObtainedOnceShownSavedAndReportedToSteam()
	{
		InterfaceScript ui = BootMenu();
		SteamWrapperHelper steam = SteamUp();
		List<string> reports = Reports();

		// A Man mission won twice, as the mission's end records it.
		GameData.manOrMonster = "Man";
		GameData.mission = 1;
		MissionManager.UpdateMissionProgress("Completed", true);
		MissionManager.UpdateMissionProgress("Completed", true);

		Assert.Equal(1, GameData.medalProgression["Medal1"]);
		Assert.Equal(2, GameData.medalProgression["Medal2"]);
		Assert.Equal(new[] { "MAN_ACHIEVEMENT_1" }, reports);
		bool achieved;
		SteamUserStats.GetAchievement("MAN_ACHIEVEMENT_1", out achieved);
		Assert.True(achieved);
		Assert.True(steam.storeStats);

		// The overview: page 1 holds the Man's medals, page 2 the Monster's.
		ui.achievementsPanel.SetActive(true);
		GameHost.Frames(1);
		UILabel[] labels = ui.achievementsPanel.GetComponent<MedalsOverviewPanel>().medalLabels;
		Assert.Equal("1 / 1", labels[0].text);
		Assert.Equal(Color.white, labels[0].color);
		Assert.Equal("2 / 5", labels[1].text);
		Assert.Equal(Color.grey, labels[1].color);
		Press("UISelectRight");
		Assert.Equal("0 / 1", labels[0].text);

		// Saved with the profile: a restart has the progress.
		GameHost.Boot(aKeepSave: true);
		Assert.Equal(2, GameData.medalProgression["Medal2"]);
		Assert.True(Scripts.medalsManager.IsMedalObtained(1));
	}

	[Fact]
	public void Job39_MoneyMedalKeepsTheHighestTotalUpToItsTarget()
	{
		InterfaceScript ui = BootMenu();
		List<string> reports = Reports();
		int target = Data.Shared["Medals"].d["Medal7"].d["Data"].i;

		GameData.manMoney = target / 2;
		ui.UpdateMedals("ManMoney");
		GameData.manMoney = target / 4;
		ui.UpdateMedals("ManMoney");
		Assert.Equal(target / 2, GameData.medalProgression["Medal7"]);
		Assert.False(Scripts.medalsManager.IsMedalObtained(7));

		GameData.manMoney = target * 3;
		ui.UpdateMedals("ManMoney");
		ui.UpdateMedals("ManMoney");
		Assert.Equal(target, GameData.medalProgression["Medal7"]);
		// Reported through SteamWrapper once; Steam is not running, so it goes no further.
		Assert.Equal(new[] { "MAN_ACHIEVEMENT_7" }, reports);
		bool achieved;
		SteamUserStats.GetAchievement("MAN_ACHIEVEMENT_7", out achieved);
		Assert.False(achieved);
	}

	[Fact]
	public void Job39_CountedMedalsStopAtTheirTargetAndKeysWithoutMedalChangeNothing()
	{
		InterfaceScript ui = BootMenu();
		int target = Data.Shared["Medals"].d["Medal18"].d["Data"].i;
		Dictionary<string, int> before = new Dictionary<string, int>(GameData.medalProgression);

		ui.UpdateMedals("ManHighscore");
		ui.UpdateMedals("MonsterBestTime");
		Assert.Equal(before, GameData.medalProgression);

		for (int i = 0; i < target + 3; i++)
		{
			ui.UpdateMedals("MonsterBuilding");
		}
		Assert.Equal(target, GameData.medalProgression["Medal18"]);
		Assert.Equal(target + " / " + target, Scripts.medalsManager.GetMedalProgression(18));
	}

	[Fact]
	public void Job48_TesterCallsReachSteamStatsAchievementsAndLeaderboards()
	{
		BootMenu();
		SteamWrapperHelper steam = SteamUp();

		// What the tester's buttons call.
		SteamWrapper.SetAchievement("MONSTER_ACHIEVEMENT_4");
		SteamWrapper.SetStat("MAN_STAT_2");
		SteamWrapper.SetStat("MAN_STAT_2");
		int stat;
		SteamUserStats.GetStat("MAN_STAT_2", out stat);
		Assert.Equal(2, stat);
		Assert.Throws<ArgumentException>(() => SteamWrapper.SetStat("NO_STAT"));

		// Each side reads only its own three stats back.
		SteamUserStats.SetStat("MONSTER_STAT_3", 7);
		SteamUserStats.SetStat("MAN_STAT_1", 5);
		SteamWrapper.ShowMonsterStats();
		Assert.Equal(new[] { 0, 0, 7, 0, 2, 0 }, SteamWrapper.statValues);
		SteamWrapper.ShowManStats();
		Assert.Equal(new[] { 0, 0, 7, 5, 2, 0 }, SteamWrapper.statValues);

		SteamWrapper.UploadScoreToLeaderBoard("Man Mission 1", 1000);
		Assert.Equal(SteamWrapperHelper.Routes.UploadScore, steam.route);
		Assert.Equal("Man Mission 1", steam.leaderBoardAsString);
		Assert.Equal(1000, steam.lastScore);
		SteamWrapper.ShowLeaderBoardScores("Monster Mission 1");
		Assert.Equal(SteamWrapperHelper.Routes.ShowScores, steam.route);

		// Reset: everything goes, and the stats are asked for again on the next frame.
		SteamWrapper.ResetAllStats(true);
		bool achieved;
		SteamUserStats.GetAchievement("MONSTER_ACHIEVEMENT_4", out achieved);
		Assert.False(achieved);
		Assert.False(steam.requestedStats);
		GameHost.Frames(1);
		Assert.True(steam.requestedStats);
	}

	[Fact]
	public void Job48_StatsAreStoredAndTheTesterTogglesOnlyOnceStatsArrivedInDebugMode()
	{
		BootMenu();
		SteamWrapperHelper steam = SteamUp();
		SteamWrapper.SetAchievement("MAN_ACHIEVEMENT_2");

		// Until Steam sends the stats nothing is stored and no key works.
		PressCtrlShiftZ();
		Assert.True(steam.storeStats);
		Assert.Null(steam.GetComponent<SteamWrapperTester>());

		// What the UserStatsReceived callback sets (Steam never calls back here).
		steam.statsAvailable = true;
		PressCtrlShiftZ();
		Assert.False(steam.storeStats);
		Assert.Null(steam.GetComponent<SteamWrapperTester>());

		ProfileManager.settingsData.gameSettings.debugMode = true;
		PressCtrlShiftZ();
		Assert.NotNull(steam.GetComponent<SteamWrapperTester>());
		PressCtrlShiftZ();
		GameHost.Frames(1);
		Assert.Null(steam.GetComponent<SteamWrapperTester>());
	}

	/// <summary>
	/// Boots and opens the menu, whose medals overview has one label per medal of a page.
	/// </summary>
	private static InterfaceScript BootMenu()
	{
		GameHost.Boot();
		SteamUserStats.ResetAllStats(true);
		Array.Clear(SteamWrapper.statValues, 0, SteamWrapper.statValues.Length);
		InterfaceScript ui = MissionScenes.Menu();
		MedalsOverviewPanel overview = ui.achievementsPanel.AddComponent<MedalsOverviewPanel>();
		overview.medalLabels = Enumerable.Range(1, 10).Select(i => MissionScenes.Ui(ui.achievementsPanel, "Medal" + i).GetComponent<UILabel>()).ToArray();
		GameHost.Frames(1);
		ui.StartMenu();
		return ui;
	}

	/// <summary>
	/// What SteamWrapper.Initialize sets up once SteamAPI.Init() succeeds (Steam never runs here).
	/// </summary>
	private static SteamWrapperHelper SteamUp()
	{
		GameObject helperObject = new GameObject("_SteamWrapper");
		SteamWrapperHelper helper = helperObject.AddComponent<SteamWrapperHelper>();
		helper.Initialize();
		typeof(SteamWrapper).GetField("helper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, helper);
		GameHost.Frames(1);
		return helper;
	}

	/// <summary>
	/// The achievements handed to SteamWrapper from now on, in order.
	/// </summary>
	private List<string> Reports()
	{
		List<string> reports = new List<string>();
		reportsHandler = (aMessage, aStack, aType) =>
		{
			foreach (string prefix in new[] { "[SteamWrapper] SetAchievement(", "[SteamWrapperHelper] SetAchievement(). Achievement: " })
			{
				if (aMessage.StartsWith(prefix)) reports.Add(aMessage.Substring(prefix.Length).Split(')')[0]);
			}
		};
		Application.logMessageReceived += reportsHandler;
		return reports;
	}

	private static void Press(string anAction)
	{
		InputManager.systemPlayer.SetButton(anAction, true);
		GameHost.Frames(1);
		InputManager.systemPlayer.SetButton(anAction, false);
		GameHost.Frames(1);
	}

	private static void PressCtrlShiftZ()
	{
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetKey(KeyCode.LeftShift, true);
		GameHost.Frames(1);
		Input.SetKey(KeyCode.Z, true);
		GameHost.Frames(1);
		Input.SetKey(KeyCode.Z, false);
		Input.SetKey(KeyCode.LeftControl, false);
		Input.SetKey(KeyCode.LeftShift, false);
		GameHost.Frames(1);
	}
}
