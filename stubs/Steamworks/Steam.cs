// Stand-in for Steamworks.NET's SteamAPI, SteamUtils, SteamFriends and SteamUserStats (the Steam sign-in service is not rebuilt): Steam runs
// in memory for the run: stats, achievements and leaderboard scores are kept here, and each request's result goes to the registered
// Callback/CallResult handlers at the next pump, which is the engine's frame.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		// The handlers Callback<T> and CallResult<T> register, given (call handle, result); the results waiting for the pump (handle 0 for callbacks).
		internal static List<Action<ulong, object>> handlers = new List<Action<ulong, object>>();
		static List<KeyValuePair<ulong, object>> sResults = new List<KeyValuePair<ulong, object>>();

		/// <summary>
		/// Steam is running.
		/// </summary>
		public static bool Init()
		{
			return true;
		}

		internal static void Post(ulong aCall, object aResult)
		{
			sResults.Add(new KeyValuePair<ulong, object>(aCall, aResult));
		}

		/// <summary>
		/// Hands the results posted before this pump to the handlers; results posted by a handler wait for the next pump.
		/// </summary>
		internal static void RunCallbacks()
		{
			KeyValuePair<ulong, object>[] due = sResults.ToArray();
			sResults.Clear();
			foreach (KeyValuePair<ulong, object> result in due)
				foreach (Action<ulong, object> handler in handlers.ToArray()) handler(result.Key, result.Value);
		}

		/// <summary>
		/// A new run (for tests): no handlers, results, stats, achievements or leaderboards.
		/// </summary>
		internal static void Reset()
		{
			handlers.Clear();
			sResults.Clear();
			SteamUserStats.Reset();
		}
	}

	public static class SteamUtils
	{
		/// <summary>
		/// The stand-in runs no registered app: app id 0.
		/// </summary>
		public static AppId_t GetAppID()
		{
			return new AppId_t(0);
		}
	}

	public static class SteamFriends
	{
		/// <summary>
		/// No friend data is known; Steam answers unknown users with "[unknown]".
		/// </summary>
		public static string GetFriendPersonaName(CSteamID aSteamIDFriend)
		{
			return "[unknown]";
		}
	}

	public static class SteamUserStats
	{
		private static Dictionary<string, int> stats = new Dictionary<string, int>();
		private static HashSet<string> achieved = new HashSet<string>();
		// Achievements set since the last StoreStats.
		private static HashSet<string> unstored = new HashSet<string>();
		// Leaderboards by handle - 1: the name and the local user's score (null before an upload).
		private static List<KeyValuePair<string, int?>> leaderboards = new List<KeyValuePair<string, int?>>();
		// Downloaded entries by handle - 1.
		private static List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();
		private static ulong lastApiCall;

		private static ulong GameID()
		{
			return (ulong)new CGameID(SteamUtils.GetAppID());
		}

		/// <summary>
		/// UserStatsReceived_t follows at the next pump.
		/// </summary>
		public static bool RequestCurrentStats()
		{
			SteamAPI.Post(0, new UserStatsReceived_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>
		/// Stats live in memory, so storing succeeds: UserStatsStored_t follows at the next pump, after a UserAchievementStored_t
		/// for each achievement unlocked since the last store.
		/// </summary>
		public static bool StoreStats()
		{
			foreach (string name in unstored)
			{
				SteamAPI.Post(0, new UserAchievementStored_t { m_nGameID = GameID(), m_rgchAchievementName = name });
			}
			unstored.Clear();
			SteamAPI.Post(0, new UserStatsStored_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetStat(string aName, out int aData)
		{
			return stats.TryGetValue(aName, out aData);
		}

		public static bool SetStat(string aName, int aData)
		{
			stats[aName] = aData;
			return true;
		}

		public static bool SetAchievement(string aName)
		{
			if (achieved.Add(aName))
			{
				unstored.Add(aName);
			}
			return true;
		}

		public static bool GetAchievement(string aName, out bool anAchieved)
		{
			anAchieved = achieved.Contains(aName);
			return true;
		}

		public static bool ResetAllStats(bool anAchievementsToo)
		{
			stats.Clear();
			if (anAchievementsToo)
			{
				achieved.Clear();
				unstored.Clear();
			}
			return true;
		}

		/// <summary>
		/// LeaderboardFindResult_t follows at the next pump; the board is made if none has the name.
		/// </summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string aLeaderboardName, ELeaderboardSortMethod aSortMethod, ELeaderboardDisplayType aDisplayType)
		{
			int index = leaderboards.FindIndex(aBoard => aBoard.Key == aLeaderboardName);
			if (index < 0)
			{
				leaderboards.Add(new KeyValuePair<string, int?>(aLeaderboardName, null));
				index = leaderboards.Count - 1;
			}
			return Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)index + 1 }, m_bLeaderboardFound = 1 });
		}

		/// <summary>
		/// Keeps the higher of the local user's scores (the boards sort descending, KeepBest); LeaderboardScoreUploaded_t follows
		/// at the next pump. The local user is the board's only entry, so rank 1.
		/// </summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t aLeaderboard, ELeaderboardUploadScoreMethod aMethod, int aScore, int[] aScoreDetails, int aScoreDetailsCount)
		{
			int index = (int)aLeaderboard.m_SteamLeaderboard - 1;
			int? before = leaderboards[index].Value;
			bool changed = before == null || aScore > before;
			if (changed)
			{
				leaderboards[index] = new KeyValuePair<string, int?>(leaderboards[index].Key, aScore);
			}
			return Post(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_hSteamLeaderboard = aLeaderboard, m_nScore = aScore, m_bScoreChanged = (byte)(changed ? 1 : 0), m_nGlobalRankNew = 1, m_nGlobalRankPrevious = before == null ? 0 : 1 });
		}

		/// <summary>
		/// The board's entries of global ranks aRangeStart to aRangeEnd (the local user's, whose id the stand-in does not know: 0);
		/// LeaderboardScoresDownloaded_t follows at the next pump.
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t aLeaderboard, ELeaderboardDataRequest aRequest, int aRangeStart, int aRangeEnd)
		{
			int? score = leaderboards[(int)aLeaderboard.m_SteamLeaderboard - 1].Value;
			downloads.Add(score != null && aRangeStart <= 1 && 1 <= aRangeEnd ? new[] { new LeaderboardEntry_t { m_nGlobalRank = 1, m_nScore = score.Value } } : new LeaderboardEntry_t[0]);
			SteamLeaderboardEntries_t entries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count };
			return Post(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = aLeaderboard, m_hSteamLeaderboardEntries = entries, m_cEntryCount = downloads[downloads.Count - 1].Length });
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t anEntries, int anIndex, out LeaderboardEntry_t anEntry, int[] aDetails, int aDetailsMax)
		{
			LeaderboardEntry_t[] entries = downloads[(int)anEntries.m_SteamLeaderboardEntries - 1];
			anEntry = anIndex < entries.Length ? entries[anIndex] : new LeaderboardEntry_t();
			return anIndex < entries.Length;
		}

		private static SteamAPICall_t Post(object aResult)
		{
			lastApiCall++;
			SteamAPI.Post(lastApiCall, aResult);
			return new SteamAPICall_t(lastApiCall);
		}

		internal static void Reset()
		{
			ResetAllStats(true);
			leaderboards.Clear();
			downloads.Clear();
		}
	}
}
