using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Medals and achievements (progress, obtained once, the overview, the save, the report to
/// Steam), and the Steam stats, achievements and leaderboards tester over the Steamworks
/// stand-in.
/// </summary>
public class MedalTests : IDisposable
{
	private List<string> log = new List<string>();
	private Application.LogCallback logHandler;

	public MedalTests()
	{
		logHandler = (aMessage, aStack, aType) => log.Add(aMessage);
		Application.logMessageReceived += logHandler;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= logHandler;
	}

	[Fact]
	public void MedalIsCountedObtainedOnceShownSavedAndReportedToSteam()
	{
		InterfaceScript ui = BootMenu(aSteam: true);

		// A Man mission won twice, as the mission's end records it.
		GameData.manOrMonster = "Man";
		GameData.mission = 1;
		MissionManager.UpdateMissionProgress("Completed", true);
		MissionManager.UpdateMissionProgress("Completed", true);

		Assert.Equal(1, GameData.medalProgression["Medal1"]);
		Assert.Equal(2, GameData.medalProgression["Medal2"]);
		Assert.Equal(new[] { "MAN_ACHIEVEMENT_1" }, Reports());
		bool achieved;
		SteamUserStats.GetAchievement("MAN_ACHIEVEMENT_1", out achieved);
		Assert.True(achieved);
		Assert.True(GameHost.RunUntil(() => log.Contains("[SteamWrapperHelper] OnAchievementStored(). Achievement 'MAN_ACHIEVEMENT_1' unlocked!"), 1));

		// The overview: page 1 holds the Man's medals, page 2 the Monster's.
		MenuTests.Open(ui, "Achievements");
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
	public void MoneyMedalKeepsTheHighestTotalUpToItsTarget()
	{
		InterfaceScript ui = BootMenu();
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
		// Reported through SteamWrapper once; SteamManager is off, so it goes no further.
		Assert.Equal(new[] { "MAN_ACHIEVEMENT_7" }, Reports());
		bool achieved;
		SteamUserStats.GetAchievement("MAN_ACHIEVEMENT_7", out achieved);
		Assert.False(achieved);
	}

	[Fact]
	public void CountedMedalsStopAtTheirTargetAndKeysWithoutMedalChangeNothing()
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
	public void InDebugModeCtrlShiftZOpensTheTesterWhoseButtonsReachSteam()
	{
		OpenTester();

		Click("MONSTER_ACHIEVEMENT_4");
		bool achieved;
		SteamUserStats.GetAchievement("MONSTER_ACHIEVEMENT_4", out achieved);
		Assert.True(achieved);
		Click("MAN_STAT_2");
		Click("MAN_STAT_2");
		int stat;
		SteamUserStats.GetStat("MAN_STAT_2", out stat);
		Assert.Equal(2, stat);

		// Typed over the Man's board and score, whose buttons come first.
		GUI.Type("Man Mission 1", "Man Mission 7");
		GameHost.Frames(1);
		GUI.Type("1000", "1500");
		Click("Upload score");
		Assert.Contains("Upload score: 1500 to Leaderboard: Man Mission 7", log);
		Assert.True(GameHost.RunUntil(() => log.Any(aLine => aLine.StartsWith("[SteamWrapperHelper] OnLeaderboardScoreUploaded(). Result: 1")), 1));
		Click("Show scores");
		Assert.True(GameHost.RunUntil(() => log.Contains("[SteamWrapperHelper] OnLeaderboardScoresDownloaded(). Result:True - User: [unknown] - Rank: 1 - Score: 1500"), 1));
	}

	[Fact]
	public void StatsAreStoredOnceTheyArrivedAndTheTesterTogglesOnlyInDebugMode()
	{
		BootMenu(aSteam: true);
		SteamWrapperHelper steam = GameObject.Find("_SteamWrapper").GetComponent<SteamWrapperHelper>();
		SteamWrapper.SetAchievement("MAN_ACHIEVEMENT_2");

		// Asked for on the first frame, the stats arrive on the next: only then is the achievement stored.
		GameHost.Frames(1);
		Assert.True(steam.storeStats);
		GameHost.Frames(1);
		Assert.True(steam.statsAvailable);
		Assert.False(steam.storeStats);

		PressCtrlShiftZ();
		Assert.Null(steam.GetComponent<SteamWrapperTester>());
		ProfileManager.settingsData.gameSettings.debugMode = true;
		PressCtrlShiftZ();
		Assert.NotNull(steam.GetComponent<SteamWrapperTester>());
		PressCtrlShiftZ();
		GameHost.Frames(1);
		Assert.Null(steam.GetComponent<SteamWrapperTester>());
	}

	[Fact]
	public void EachSideShowsOnlyItsStatsAndResetAsksForThemAgain()
	{
		SteamWrapperHelper steam = OpenTester();
		SteamUserStats.SetStat("MONSTER_STAT_3", 7);
		SteamUserStats.SetStat("MAN_STAT_1", 5);
		Click("Show Monster Stats");
		Assert.Equal(new[] { 0, 0, 7, 0, 0, 0 }, SteamWrapper.statValues);
		Click("Show Man Stats");
		Assert.Equal(new[] { 0, 0, 7, 5, 0, 0 }, SteamWrapper.statValues);
		Assert.Throws<ArgumentException>(() => SteamWrapper.SetStat("NO_STAT"));

		// Reset: everything goes, and the stats are asked for again on the next frame.
		Click("MONSTER_ACHIEVEMENT_1");
		Click("Reset all!!");
		bool achieved;
		SteamUserStats.GetAchievement("MONSTER_ACHIEVEMENT_1", out achieved);
		Assert.False(achieved);
		Assert.False(steam.requestedStats);
		GameHost.Frames(1);
		Assert.True(steam.requestedStats);
	}

	/// <summary>
	/// Boots and opens the menu, whose medals overview has one label per medal of a page; with aSteam
	/// the SteamManager global is on, so the menu's interface starts Steam.
	/// </summary>
	private static InterfaceScript BootMenu(bool aSteam = false)
	{
		GameHost.Boot();
		GameData.steamManager = aSteam;
		InterfaceScript ui = MissionScenes.Menu();
		MedalsOverviewPanel overview = ui.achievementsPanel.AddComponent<MedalsOverviewPanel>();
		overview.medalLabels = Enumerable.Range(1, 10).Select(i => MissionScenes.Ui(ui.achievementsPanel, "Medal" + i).GetComponent<UILabel>()).ToArray();
		GameHost.Frames(1);
		ui.StartMenu();
		return ui;
	}

	/// <summary>
	/// Boots with Steam in debug mode and opens the Steam tester with Ctrl+Shift+Z.
	/// </summary>
	private static SteamWrapperHelper OpenTester()
	{
		BootMenu(aSteam: true);
		ProfileManager.settingsData.gameSettings.debugMode = true;
		PressCtrlShiftZ();
		SteamWrapperHelper steam = GameObject.Find("_SteamWrapper").GetComponent<SteamWrapperHelper>();
		Assert.NotNull(steam.GetComponent<SteamWrapperTester>());
		return steam;
	}

	/// <summary>
	/// The achievements handed to SteamWrapper so far, in order.
	/// </summary>
	private string[] Reports()
	{
		List<string> reports = new List<string>();
		foreach (string line in log)
		{
			foreach (string prefix in new[] { "[SteamWrapper] SetAchievement(", "[SteamWrapperHelper] SetAchievement(). Achievement: " })
			{
				if (line.StartsWith(prefix)) reports.Add(line.Substring(prefix.Length).Split(')')[0]);
			}
		}
		return reports.ToArray();
	}

	/// <summary>
	/// Clicks the first button of the immediate-mode GUI with that label.
	/// </summary>
	private static void Click(string aLabel)
	{
		GUI.Press(aLabel);
		GameHost.Frames(1);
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
