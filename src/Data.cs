using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data and shared state. Init parses the two JSON text assets: Shared holds the game's
/// tables, the globals hold the saved key/value store that GameData copies to and from. The other
/// fields are the settings, audio, input, display and cache state the scripts share.
/// </summary>
public static class Data
{
	/// <summary>
	/// Build indexes of the scenes StartUpCode waits for (the names come from an earlier game):
	/// 0 is the start-up scene, then Loading, Menu and Level.
	/// </summary>
	public enum Level
	{
		N01_House = 1,
		Title = 2,
		A01_Room06 = 3
	}

	/// <summary>
	/// Medals that unlock the credits: the last tier of completed Man and Monster missions.
	/// </summary>
	public enum Medals
	{
		StoodUpPostman = (int)MedalsManager.Medal.MAN_ACHIEVEMENT_3,
		GraveRobber = (int)MedalsManager.Medal.MONSTER_ACHIEVEMENT_3
	}

	/// <summary>
	/// The tables: table name, then record name, then field. The live tree, so writes stay.
	/// </summary>
	public static Dictionary<string, DicEntry> Shared;
	private static Dictionary<string, DicEntry> pGlobals;

	public static bool pause = false;
	public static bool pausingAllowed = false;
	/// <summary>"Menu" or "Level", set by the scene's root script.</summary>
	public static string scene = string.Empty;

	/// <summary>"Mouse" or "Controller"; part of localization keys.</summary>
	public static string inputSuffix = "Mouse";
	public static string lastUsedInput = "Mouse";

	public static bool debug = false;
	public static bool cheats = false;
	public static bool enableLogging = false;
	/// <summary>When false, ProfileManager.SaveUserProfile writes nothing.</summary>
	public static bool saveUserData = true;

	public static bool muteAllSound = false;
	public static bool music = true;
	public static bool sfx = true;
	public static float musicVolume = 0.5f;
	public static float sfxVolume = 0.5f;

	/// <summary>A name of QualitySettings.names; Init sets the current level's name.</summary>
	public static string quality;
	/// <summary>-1 for unlimited.</summary>
	public static int targetFrameRate = -1;
	/// <summary>0 for no vSync.</summary>
	public static int vSyncCount = 1;
	/// <summary>The size used when going fullscreen; Init sets the screen's current resolution.</summary>
	public static int fullScreenWidth;
	public static int fullScreenHeight;

	/// <summary>"None" or "Xform".</summary>
	public static string branding = "None";
	public static string versionNumber = "1.0";

	/// <summary>Resources already loaded, by path.</summary>
	public static Dictionary<string, Object> cachedResources = new Dictionary<string, Object>();

	/// <summary>
	/// Parses both JSON texts (each an object at its root) and points GameData at the new globals.
	/// Can run again: the trees are replaced, the managers are not rebuilt.
	/// </summary>
	public static void Init(string aGlobalsText, string aSharedText)
	{
		pGlobals = DicEntry.FromJson(aGlobalsText).d;
		Shared = DicEntry.FromJson(aSharedText).d;

		string[] qualityNames = QualitySettings.names;
		int qualityLevel = QualitySettings.GetQualityLevel();
		if (quality == null && qualityLevel >= 0 && qualityLevel < qualityNames.Length)
		{
			quality = qualityNames[qualityLevel];
		}
		if (fullScreenWidth == 0 || fullScreenHeight == 0)
		{
			fullScreenWidth = Screen.currentResolution.width;
			fullScreenHeight = Screen.currentResolution.height;
		}

		GameData.Init();
	}

	/// <summary>
	/// Always the same dictionary object until the next Init; GameData keeps it and the profile is
	/// restored into it.
	/// </summary>
	public static Dictionary<string, DicEntry> GetGlobals()
	{
		return pGlobals;
	}
}
