/*
 * Starts the game up once. The first instance survives scene loads and parses the globals and
 * shared text assets into Data, and any later instance destroys itself. Update polls until three
 * levels can be streamed, then runs Initialize once, which sets up Scripts, GameData and profiles
 * in that order.
 */
using System;
using UnityEngine;

public class StartUpCode : MonoBehaviour
{
	public TextAsset globalsText;
	public TextAsset sharedText;
	private bool pInitialized;
	
	private static bool pRanOnce = false;
	
	public StartUpCode()
	{
	}
	
	private void Awake()
	{
		Debug.Log("[StartUpCode] Awake");
		
		if (pRanOnce)
		{
			// pRanOnce is static, so a copy of this object in a later scene is removed before it
			// parses data again.
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		pRanOnce = true;

		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		
		//Display device info in log
		if (!Application.isEditor)
			GenericFunctionsScript.ShowSystemInfo();

		Data.Init(globalsText.text, sharedText.text);

		Application.targetFrameRate = Data.targetFrameRate; //-1 for unlimited
		QualitySettings.vSyncCount = Data.vSyncCount;       //0 = Unlimited
	}
	
	private void Update()
	{
		// Call initialize only once all 3 levels are possible to be loaded
		if (!pInitialized && Application.CanStreamedLevelBeLoaded((int)Data.Level.A01_Room06) && Application.CanStreamedLevelBeLoaded((int)Data.Level.Title) && Application.CanStreamedLevelBeLoaded((int)Data.Level.N01_House))
        {
            Initialize();
			pInitialized = true;
		}
	}

	public void ForceReload()
	{
		// Parses the same two text assets into Data again without running Initialize again.
		Data.Init(globalsText.text, sharedText.text);
	}
	
	private void Initialize()
	{
		Debug.Log("[StartUpCode] Initialize() called.");
		if (pInitialized)
		{
			return;
		}
		
		Scripts.Initialize();
		GameData.Start();
		ProfileManager.LoadAll();
	}
	
	private void OnApplicationPause(bool aPaused)
	{
	}	
	
	private void OnApplicationQuit()
	{
	}
}
