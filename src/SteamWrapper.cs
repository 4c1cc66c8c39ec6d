using Steamworks;
using UnityEngine;

/// <summary>
/// Static entry to Steam achievements, stats and leaderboards. Initialize starts Steam when
/// GameData.steamManager asks for it and puts a persistent SteamWrapperHelper in the game; every
/// call goes through that helper. Without Steam the calls only log.
/// </summary>
public static class SteamWrapper
{
	/// <summary>
	/// The stat names in Steam: the first three are the monster's stats, the last three the man's.
	/// </summary>
	public enum Stats
	{
		MONSTER_STAT_1,
		MONSTER_STAT_2,
		MONSTER_STAT_3,
		MAN_STAT_1,
		MAN_STAT_2,
		MAN_STAT_3
	}

	/// <summary>
	/// The local totals of the stats, indexed by Stats value.
	/// </summary>
	public static int[] statValues = new int[System.Enum.GetNames(typeof(Stats)).Length];

	private static bool initialized = false;
	private static SteamWrapperHelper helper;

	/// <summary>
	/// Runs once; later calls, for example from the next scene's interface, do nothing.
	/// </summary>
	public static void Initialize()
	{
		if (initialized) return;
		initialized = true;

		if (!GameData.steamManager || !SteamAPI.Init())
		{
			Debug.Log("[SteamWrapper] Initialize(). Steam is not used.");
			return;
		}

		GameObject helperObject = new GameObject("_SteamWrapper");
		Object.DontDestroyOnLoad(helperObject);
		helper = helperObject.AddComponent<SteamWrapperHelper>();
		helper.Initialize();
	}

	private static bool SteamAvailable(string aCall)
	{
		if (helper == null)
		{
			Debug.Log("[SteamWrapper] " + aCall + " skipped, Steam is not available.");
			return false;
		}
		return true;
	}

	public static void SetAchievement(string anAchievement)
	{
		if (SteamAvailable("SetAchievement(" + anAchievement + ")")) helper.SetAchievement(anAchievement);
	}

	/// <summary>
	/// Adds one to the stat.
	/// </summary>
	public static void SetStat(string aStat)
	{
		if (SteamAvailable("SetStat(" + aStat + ")")) helper.SetStat(aStat, 1);
	}

	public static void ShowManStats()
	{
		if (SteamAvailable("ShowManStats()")) helper.ShowManStats();
	}

	public static void ShowMonsterStats()
	{
		if (SteamAvailable("ShowMonsterStats()")) helper.ShowMonsterStats();
	}

	public static void UploadScoreToLeaderBoard(string aLeaderBoard, int aScore)
	{
		if (SteamAvailable("UploadScoreToLeaderBoard(" + aLeaderBoard + ")")) helper.FindAndUpload(aLeaderBoard, aScore);
	}

	public static void ShowLeaderBoardScores(string aLeaderBoard)
	{
		if (SteamAvailable("ShowLeaderBoardScores(" + aLeaderBoard + ")")) helper.FindAndShow(aLeaderBoard);
	}

	/// <summary>
	/// The helper asks Steam for the stats again afterwards.
	/// </summary>
	public static void ResetAllStats(bool anAchievementsToo)
	{
		if (!SteamAvailable("ResetAllStats()")) return;
		SteamUserStats.ResetAllStats(anAchievementsToo);
		helper.requestedStats = false;
	}
}
