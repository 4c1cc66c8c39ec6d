// Stand-in for Steamworks.NET's SteamAPI, SteamUtils, SteamFriends and SteamUserStats (the Steam sign-in service is not rebuilt): Steam is never running; stats and achievements are kept in memory for the run; leaderboard calls hand out call handles whose results never arrive.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>
		/// Steam is never running here.
		/// </summary>
		public static bool Init()
		{
			return false;
		}
	}

	public static class SteamUtils
	{
		/// <summary>
		/// No app is running under Steam: app id 0.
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
		private static ulong lastApiCall;

		/// <summary>
		/// The request is accepted (its UserStatsReceived_t never arrives).
		/// </summary>
		public static bool RequestCurrentStats()
		{
			return true;
		}

		/// <summary>
		/// Stats live in memory, so storing always succeeds.
		/// </summary>
		public static bool StoreStats()
		{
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
			achieved.Add(aName);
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
			}
			return true;
		}

		public static SteamAPICall_t FindOrCreateLeaderboard(string aLeaderboardName, ELeaderboardSortMethod aSortMethod, ELeaderboardDisplayType aDisplayType)
		{
			return NextApiCall();
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t aLeaderboard, ELeaderboardUploadScoreMethod aMethod, int aScore, int[] aScoreDetails, int aScoreDetailsCount)
		{
			return NextApiCall();
		}

		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t aLeaderboard, ELeaderboardDataRequest aRequest, int aRangeStart, int aRangeEnd)
		{
			return NextApiCall();
		}

		/// <summary>
		/// No entries are ever downloaded.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t anEntries, int anIndex, out LeaderboardEntry_t anEntry, int[] aDetails, int aDetailsMax)
		{
			anEntry = new LeaderboardEntry_t();
			return false;
		}

		private static SteamAPICall_t NextApiCall()
		{
			lastApiCall++;
			return new SteamAPICall_t(lastApiCall);
		}
	}
}
