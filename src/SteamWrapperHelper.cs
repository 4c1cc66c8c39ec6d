/*
 * Wraps Steam user stats, achievements and leaderboards behind one component. Initialize must run
 * first, since it records the app ID and registers the callbacks and call results through which
 * Steam reports back. Update keeps requesting the current stats until the request is accepted;
 * once OnUserStatsReceived sets statsAvailable, Update flushes pending changes whenever SetStat or
 * SetAchievement has raised storeStats. Leaderboards work as a two-step chain: FindAndUpload or
 * FindAndShow stores route and the board name, FindLeaderBoard starts the lookup, and
 * OnLeaderboardFindResult reads route to either upload lastScore or download entries.
 */
using Steamworks;

using UnityEngine;

public class SteamWrapperHelper : MonoBehaviour 
{
	/// <summary>
	/// Chooses what OnLeaderboardFindResult does once a board is found; None does nothing.
	/// </summary>
	public enum Routes
	{
		None,
		UploadScore,
		ShowScores
	}

	private bool debugAllowed;
	public bool debug;
	public bool allowAchievements = true;
	public bool allowStats = true;
	public bool allowLeaderBoards = true;
	/// <summary>
	/// Set once RequestCurrentStats accepts the request, after which Update stops asking.
	/// </summary>
	public bool requestedStats;
	/// <summary>
	/// Set only by OnUserStatsReceived on success; until then Update returns before storing stats
	/// or handling the debug toggle.
	/// </summary>
	public bool statsAvailable;
	/// <summary>
	/// Raised by SetStat and SetAchievement, and cleared when SteamUserStats.StoreStats returns
	/// true.
	/// </summary>
	public bool storeStats;

	/// <summary>
	/// App ID taken in Initialize; each stats and achievement handler ignores results whose game ID
	/// differs.
	/// </summary>
	private CGameID gameID;
	protected Callback<UserStatsReceived_t> userStatsReceived;
	protected Callback<UserStatsStored_t> userStatsStored;
	protected Callback<UserAchievementStored_t> userAchievementStored;

	private SteamLeaderboard_t steamLeaderBoard;
	private SteamLeaderboardEntries_t steamLeaderBoardEntries;
	/// <summary>
	/// Each CallResult sends one async API call's result to its handler; FindLeaderBoard,
	/// UploadScoreToLeaderBoard and DownloadLeaderBoardScores arm them with Set.
	/// </summary>
	private CallResult<LeaderboardFindResult_t> leaderboardFindResult;
	private CallResult<LeaderboardScoresDownloaded_t> leaderboardScoresDownloaded;
	private CallResult<LeaderboardScoreUploaded_t> leaderboardScoreUploaded;
	
	/// <summary>
	/// Shared with the leaderboard callbacks: FindAndUpload and FindAndShow write these before the
	/// lookup starts and OnLeaderboardFindResult reads route when it ends, so a second call before
	/// the first result arrives changes which action runs.
	/// </summary>
	public string leaderBoardAsString = string.Empty;
	public Routes route;
	public int lastScore;

	/// <summary>
	/// Must run before any Steam result can reach this component, because it registers every
	/// handler below.
	/// </summary>
	public void Initialize()
	{
		gameID = new CGameID(SteamUtils.GetAppID());

		userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		leaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
		leaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
		leaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
	}

	void Update()
	{
		// RequestCurrentStats returns false when the request can't be sent, so it is retried every
		// frame until it returns true.
		if (!requestedStats)
		{
			Debug.Log("[SteamWrapperHelper] Update(). Calling for stats.");
				requestedStats = SteamUserStats.RequestCurrentStats();
		}
		
		// Nothing below runs until OnUserStatsReceived reports success.
		if (!statsAvailable)
			return;

		if(storeStats)
		{
			// Apply stats
			if(allowStats)
				StoreStats();

			// A false return keeps storeStats set, so the store is retried next frame.
			storeStats = !SteamUserStats.StoreStats();
		}

		// Data.debug is read each frame and gates the Ctrl+Shift+Z toggle; GetKeyDown on Z makes
		// one press flip debug once.
		debugAllowed = Data.debug;

		if (debugAllowed && 
			Input.GetKey(KeyCode.LeftControl) && 
			Input.GetKey(KeyCode.LeftShift) && 
			Input.GetKeyDown(KeyCode.Z))
		{
			debug = !debug;
		}
		
		// While debug is on, a tester is attached once and the early return skips the removal
		// below; when debug is off, any attached tester is destroyed.
		if (debug)
		{
			if (gameObject.GetComponent<SteamWrapperTester>() == null)
			{
				gameObject.AddComponent<SteamWrapperTester>();
			}

			return;
		}

		if (gameObject.GetComponent<SteamWrapperTester>() != null)
		{
			Destroy(gameObject.GetComponent<SteamWrapperTester>());
		}
	}

	/// <summary>
	/// Only logs; Update calls it before each StoreStats attempt when allowStats is set.
	/// </summary>
	private void StoreStats()
	{
		Debug.Log("[SteamWrapperHelper] StoreStats()");
	}

	private void LoadStats()
	{
		Debug.Log("[SteamWrapperHelper] LoadStats()");
	}

	private void LoadAchievements()
	{
		Debug.Log("[SteamWrapperHelper] LoadAchievements()");
	}

	/// <summary>
	/// Walks SteamWrapper.Stats by position and casts each index back to the enum, so the names
	/// must map to values 0 through count-1; GetStat writes each value into the matching slot of
	/// SteamWrapper.statValues, which must be at least that long.
	/// </summary>
	public void ShowAllStats()
	{
		 var all = System.Enum.GetNames(typeof(SteamWrapper.Stats)).Length;
		 string stat = string.Empty;
		
		for(int i = 0; i < all; i++)
		{
			stat = ((SteamWrapper.Stats)i).ToString();
			SteamUserStats.GetStat(stat, out SteamWrapper.statValues[i]);
			Debug.Log("Stat loaded. Stat name: " + stat + ". Stat value: " + SteamWrapper.statValues[i]);
		}
	}

	/// <summary>
	/// Same refresh as ShowAllStats but starting at index 3: with six names it reads indices 3, 4
	/// and 5, the ones the tester's man column shows.
	/// </summary>
	public void ShowManStats()
	{
		int all = System.Enum.GetNames(typeof(SteamWrapper.Stats)).Length;
		string stat = string.Empty;
		
		for(int i = 3; i < all; i++)
		{
			stat = ((SteamWrapper.Stats)i).ToString();
			SteamUserStats.GetStat(stat, out SteamWrapper.statValues[i]);
			Debug.Log("Stat loaded. Stat name: " + stat + ". Stat value: " + SteamWrapper.statValues[i]);
		}
	}

	/// <summary>
	/// Reads indices 0 through count-4 inclusive: with six names, all is 2 and the loop covers 0, 1
	/// and 2, the tester's monster column.
	/// </summary>
	public void ShowMonsterStats()
	{
		int all = System.Enum.GetNames(typeof(SteamWrapper.Stats)).Length - 4;
		string stat = string.Empty;
		
		for(int i = 0; i <= all; i++)
		{
			stat = ((SteamWrapper.Stats)i).ToString();
			SteamUserStats.GetStat(stat, out SteamWrapper.statValues[i]);
			Debug.Log("Stat loaded. Stat name: " + stat + ". Stat value: " + SteamWrapper.statValues[i]);
		}
	}

	private void OnUserStatsReceived(UserStatsReceived_t aCallback)
	{
		if ((ulong)gameID == aCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == aCallback.m_eResult)
			{
				Debug.Log("[SteamWrapperHelper] OnUserStatsReceived(). Received stats and achievements from Steam");
				
				// Unblocks Update's store and debug handling.
				statsAvailable = true;
				
				if(allowStats)
					LoadStats();
				
				if(allowAchievements)
					LoadAchievements();

			}
			else
			{
				// On failure statsAvailable stays false and requestedStats is already true, so
				// Update does not request again.
				Debug.Log("[SteamWrapperHelper] OnUserStatsReceived(). RequestStats - failed, " + aCallback.m_eResult);
			}
		}
	}

	private void OnUserStatsStored(UserStatsStored_t aCallback)
	{
		if ((ulong)gameID == aCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == aCallback.m_eResult)
			{
				return;
			}
			else if (EResult.k_EResultInvalidParam == aCallback.m_eResult)
			{
				Debug.Log("[SteamWrapperHelper] OnUserStatsStored(). StoreStats - some failed to validate");

				// A validation failure is handled by building a successful receive for this game
				// and rerunning OnUserStatsReceived, which sets statsAvailable and reloads stats
				// and achievements.
				UserStatsReceived_t callback;
				callback = new UserStatsReceived_t();
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)gameID;
				OnUserStatsReceived(callback);

			}
			else
			{
				Debug.Log("[SteamWrapperHelper] OnUserStatsStored(). StoreStats - failed, " + aCallback.m_eResult);
			}
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if ((ulong)gameID == pCallback.m_nGameID)
		{
			// A max progress of 0 marks an unlock; a non-zero max marks a progress notification.
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("[SteamWrapperHelper] OnAchievementStored(). Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("[SteamWrapperHelper] OnAchievementStored(). Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	// LEADERBOARDS **************************************************************
	private void OnLeaderboardFindResult(LeaderboardFindResult_t aCallback, bool bIOFailure) 
	{
		Debug.Log("[SteamWrapperHelper] OnLeaderboardFindResult(). [" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + aCallback.m_hSteamLeaderboard + " - " + aCallback.m_bLeaderboardFound);
		
		// m_bLeaderboardFound is a byte flag, and only a nonzero value means the handle is usable.
		if (aCallback.m_bLeaderboardFound != 0)
		{
			steamLeaderBoard = aCallback.m_hSteamLeaderboard;

			// Route None, or any other value, leaves the found board unused.
			switch(route)
			{
				case Routes.UploadScore:
					UploadScoreToLeaderBoard();
					break;
				
				case Routes.ShowScores:
					DownloadLeaderBoardScores();
					break;
			}
		}
	}
	
	private void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t aCallback, bool bIOFailure) 
	{
		Debug.Log("[SteamWrapperHelper] OnLeaderboardScoresDownloaded(). Leaderboard: " + aCallback.m_hSteamLeaderboard + " - Amount of entries: " + aCallback.m_cEntryCount);

		// The entries handle is kept so ShowLeaderBoardScores can fetch entries by index, from 0
		// to m_cEntryCount-1.
		steamLeaderBoardEntries = aCallback.m_hSteamLeaderboardEntries;
		ShowLeaderBoardScores(aCallback.m_cEntryCount);
	}
	
	private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t aCallback, bool bIOFailure) 
	{
		// Only logs; nothing else acts on the upload result.
		Debug.Log("[SteamWrapperHelper] OnLeaderboardScoreUploaded(). Result: " + aCallback.m_bSuccess + " - Leaderboard: " + aCallback.m_hSteamLeaderboard + " - Score: " + aCallback.m_nScore + " - Score changed: " + aCallback.m_bScoreChanged + " - New rank: " + aCallback.m_nGlobalRankNew + " - Old rank: " + aCallback.m_nGlobalRankPrevious);
	}

	/// <summary>
	/// Sets the achievement locally and raises storeStats; Steam receives it when Update next calls
	/// StoreStats after stats are available.
	/// </summary>
	public void SetAchievement(string anAchievement)
	{
		Debug.Log("[SteamWrapperHelper] SetAchievement(). Achievement: " + anAchievement);

		SteamUserStats.SetAchievement(anAchievement);
		storeStats = true;
	}

	public void SetStat(string aStat, int anInc)
	{
		Debug.Log("[SteamWrapperHelper] SetStat(). Stat: " + aStat + ". Increment: " + anInc);

		// Enum.Parse throws ArgumentException when aStat isn't a Stats name, before any value
		// changes.
		SteamWrapper.Stats currentStat = (SteamWrapper.Stats)System.Enum.Parse(typeof(SteamWrapper.Stats), aStat);
	
		// Adds to the cached total and sends the new total, so a cached 5 with anInc 2 sends 7;
		// the Show*Stats methods here are what refresh that cache from Steam.
		SteamWrapper.statValues[(int)currentStat] += anInc;
		SteamUserStats.SetStat(aStat, SteamWrapper.statValues[(int)currentStat]);
		storeStats = true;
	}

	// LeaderBoards
	
	/**
	 * 
	 * Starts FindLeaderBoard to find the LeaderBoard of interest and then
	 * proceeds with UploadScoretoLeaderBoard. Callback will allow the score to be
	 * uploaded when the the LeaderBoard has been found.
	 * 
	 * @param aLeaderBoard - a LeaderBoard you want to upload to
	 * @param aScore - a score you want to upload
	 * @see FindLeaderBoard, UploadScoreToLeaderBoard 
	*/
	private void FindLeaderBoard()
	{
		// Descending and numeric, so the highest score ranks first; a missing board is created
		// rather than reported as not found.
		SteamAPICall_t steamAPICall = SteamUserStats.FindOrCreateLeaderboard(leaderBoardAsString, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
        // The result arrives in OnLeaderboardFindResult, which continues the chain.
        leaderboardFindResult.Set(steamAPICall, null);
	}

	public void FindAndUpload(string aLeaderBoard, int aScore)
	{
		// route and the inputs must be set before FindLeaderBoard, since the find callback reads
		// them.
		route = Routes.UploadScore;
		leaderBoardAsString = aLeaderBoard;
		lastScore = aScore;
		FindLeaderBoard();
	}
	
	private void UploadScoreToLeaderBoard()
	{
		// KeepBest on a descending board keeps the higher of the old and new scores; no detail
		// data is attached (null, 0).
		SteamAPICall_t steamAPICall = SteamUserStats.UploadLeaderboardScore(steamLeaderBoard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, lastScore, null, 0);
		leaderboardScoreUploaded.Set(steamAPICall, null);
	}

	/**
	 * 
	 * Starts FindLeaderBoard to find the LeaderBoard of interest and then
	 * proceeds with DownloadLeaderBoardScores. Callback will allow the scores to be
	 * downloaded when the the LeaderBoard has been found.
	 * 
	 * @param aLeaderBoard - a LeaderBoard you want the scores from
	 * @see FindLeaderBoard, DownloadLeaderBoardScores 
	*/
	public void FindAndShow(string aLeaderBoard)
	{
		// Same chain as FindAndUpload but ending in the download step; lastScore is left
		// unchanged.
		route = Routes.ShowScores;
		leaderBoardAsString = aLeaderBoard;
		FindLeaderBoard();
	}
	
	private void DownloadLeaderBoardScores()
	{
		// Requests global ranks 1 through 100 inclusive, so at most 100 entries come back.
		SteamAPICall_t steamAPICall = SteamUserStats.DownloadLeaderboardEntries(steamLeaderBoard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 100);
		leaderboardScoresDownloaded.Set(steamAPICall, null);
	}
	
	private void ShowLeaderBoardScores(int aCount)
	{
		LeaderboardEntry_t lbEntry = new LeaderboardEntry_t();

		for (int i = 0; i < aCount; i++) 
		{
			// Each entry is fetched by index from the kept handle; result is only logged, and
			// lbEntry is read even when it is false.
			bool result = SteamUserStats.GetDownloadedLeaderboardEntry(steamLeaderBoardEntries, i, out lbEntry, null, 0);

			string friendName = SteamFriends.GetFriendPersonaName(lbEntry.m_steamIDUser);

			Debug.Log("[SteamWrapperHelper] OnLeaderboardScoresDownloaded(). Result:" + result + " - User: " + friendName + " - Rank: " + lbEntry.m_nGlobalRank + " - Score: " + lbEntry.m_nScore);
		}
	}
}
