// Stand-in for Steamworks.NET's handle structs, callback structs and enums (Steam not rebuilt): plain values with the fields the callers read; a leaderboard handle prints its number as Steamworks.NET does.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint aValue)
		{
			m_AppId = aValue;
		}
	}

	/// <summary>
	/// Empty here, unlike Steamworks.NET's CSteamID, which carries the 64-bit Steam ID in its
	/// m_SteamID field.
	/// </summary>
	public struct CSteamID
	{
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t anAppId)
		{
			m_GameID = anAppId.m_AppId;
		}

		public static explicit operator ulong(CGameID aGameId)
		{
			return aGameId.m_GameID;
		}
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong aValue)
		{
			m_SteamAPICall = aValue;
		}
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public override string ToString()
		{
			return m_SteamLeaderboard.ToString();
		}
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;
	}

	/// <summary>
	/// Only two EResult values are defined here; Steamworks.NET defines many more, with these same
	/// numbers.
	/// </summary>
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public enum ELeaderboardSortMethod
	{
		k_ELeaderboardSortMethodDescending = 2
	}

	public enum ELeaderboardDisplayType
	{
		k_ELeaderboardDisplayTypeNumeric = 1
	}

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodKeepBest = 1
	}

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal = 0
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public struct LeaderboardFindResult_t
	{
		public const int k_iCallback = 1104;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public int m_nScore;
		public byte m_bScoreChanged;
		public int m_nGlobalRankNew;
		public int m_nGlobalRankPrevious;
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}
}
