/*
 * Game settings and progress live here as public static fields that other code reads and writes
 * directly. Init takes a string-keyed table of DicEntry values from Data.GetGlobals. Start reads
 * the medal progression from that table, creates the medals manager, applies visuals and
 * languages, then loads the "Loading" scene. CopyFromGlobalsToGameData fills the fields from the
 * table, and CopyFromGameDataToGlobals writes them back under the same keys, so the two mirror
 * each other. Init must run before Start or either copy method, because each of them indexes
 * Globals, which is null until Init assigns it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

public static class GameData
{
	/// <summary>
	/// Null until Init runs, so indexing it earlier throws NullReferenceException. Every key used
	/// below must already exist in the table, or the indexer throws KeyNotFoundException.
	/// </summary>
	static Dictionary<string, DicEntry> Globals = null;
	
    /// <summary>
    /// These initial values only hold until CopyFromGlobalsToGameData overwrites them from the
    /// table.
    /// </summary>
    public static string manDifficulty = "Medium";
    public static string monsterDifficulty = "Medium";
	
	/// <summary>
	/// Stays null until Start converts the "MedalProgression" entry into a string-to-int
	/// dictionary.
	/// </summary>
	public static Dictionary<string, int> medalProgression = null;
				
    public static string manOrMonster = "Man";
	public static string man = "Man";
	public static string unit = "Tank";
	public static string monsterAI = "None";
	public static string monsterUser = "None";
	public static string specialAttack = "FireBall";
	public static int mission = 1;
    public static int manMission = 1;
	public static int monsterMission = 1;
	public static bool skipToManGame = true;
	public static bool skipToMonsterGame = true;
	public static bool showTutorial = true;
	
	/// <summary>
	/// Item counts keyed by name; each load replaces these dictionaries with new ones rather than
	/// filling the existing ones.
	/// </summary>
	public static Dictionary<string, int>  manInventory = new Dictionary<string, int>();
	public static Dictionary<string, int>  localManInventory = new Dictionary<string, int>();
	public static Dictionary<string, int>  monsterInventory = new Dictionary<string, int>();
	public static bool useUserLimitedSpecialAttacks = true;
    public static int manMoney = 0;
	public static int monsterMoney = 0;
	public static int manCoins = 0;
	public static int monsterCoins = 0;
	public static int manScore = 0;
	public static int monsterScore = 0;
    public static int manLives = 0;
    /// <summary>
    /// Neither copy method reads or writes godMode, so the table does not carry it.
    /// </summary>
    public static bool godMode = false;
    /// <summary>
    /// These lists stay null until CopyFromGlobalsToGameData creates them. If
    /// CopyFromGameDataToGlobals runs first, its foreach over a null list throws.
    /// </summary>
    public static List<string> unlockedMonsters = null;
    public static List<string> unlockedManMissions = null;
    public static List<string> availableMonsterMissions = null;
    public static List<string> availableManMissions = null;
    public static List<string> unlockedMonsterMissions = null;
    public static List<string> unlockedUnits = null;
    public static List<string> unlockedSpecialAttacks = null;
    public static List<string> unlockedList = null;
	public static List<string> newList = null;
    
    /// <summary>
    /// Neither copy method touches this list, so it keeps these two entries unless something else
    /// changes it.
    /// </summary>
    public static List<string> unlockedRetroModes = new List<string>()
    {
        "Off",
        "Default"
    };
    public static bool unlockedMonsterNameGenerator = false;
	public static bool unlockedMonsterSkins = false;
	public static bool unlockedMonsterBodyParts = false;
	public static bool unlockedMonsterSteroids = false;
	/// <summary>
	/// Purchased upgrade counts, mirrored to the table under keys of the same name.
	/// </summary>
	public static int manHealthUpgrades = 0;
	public static int manWeaponUpgrades = 0;
	public static int manJetpackUpgrades = 0;
	public static int localManHealthUpgrades = 0;
	public static int localManWeaponUpgrades = 0;
	public static int localManJetpackUpgrades = 0;
	/// <summary>
	/// These caps are not mirrored to the table and not checked in this class.
	/// </summary>
	public static int manMaxHealthUpgrades = 20;
	public static int manMaxWeaponUpgrades = 7;
	public static int manMaxJetpackUpgrades = 10;
	/// <summary>
	/// Per-upgrade amounts; they start at zero and only take real values once the table is copied
	/// in.
	/// </summary>
	public static float manHealthPerUpgrade = 0;
	public static float manFuelPerUpgrade = 0;
	public static int dailyMission = 0;
	public static bool thirdPersonCamera = true;
	public static bool steamManager = false;
	public static bool forceSteamRestart = false;
	public static bool localMultiplayer = false;
    public static int localMen = 1;
    public static int localMonster = 1;
    public static string splitscreenMode = "Vertical";
    /// <summary>
    /// availableSplitScreenMissions and the three splitScreen* lists are not mirrored.
    /// availableUnits, availableSplitScreenUnits and availableSplitScreenMonsters are.
    /// </summary>
    public static List<string> availableSplitScreenMissions = new List<string>();
    public static List<string> availableUnits = new List<string>();
    public static List<string> availableSplitScreenUnits = new List<string>();
    public static List<string> availableSplitScreenMonsters = new List<string>();
    public static List<string> splitScreenMissions = new List<string>();
    public static List<string> splitScreenUnits = new List<string>();
    public static List<string> splitScreenMonsters = new List<string>();
    /// <summary>
    /// Match counters are not part of the table, so neither copy method saves or restores them.
    /// </summary>
    public static int matches = 0;
    public static int manMatchWins = 0;
    public static int monsterMatchWins = 0;
    public static bool buildAI = true;
	public static bool buildAIOverride = true;
	public static bool AIActive = true;
	public static bool soundDebug = false;
	public static bool noSoundOverride = false;
	public static bool showDebugText = false;
    /// <summary>
    /// showFPSCounter is not mirrored, but skipGetReady and skipToPanel, just below, are.
    /// </summary>
    public static bool showFPSCounter = false;
    public static bool skipGetReady = false;
    public static string skipToPanel = string.Empty;

    public static bool invertMouseMan = false;
	public static bool invertMouseMonster = false;
	public static float manSensitivity = 1f;
	public static float monsterSensitivity = 1f;
	public static float joystickMultiplier = 4;
	
	/// <summary>
	/// disableInput, allowCheats, cheatText and palette are never copied to or from the table.
	/// </summary>
	public static bool disableInput = false;

	public static bool allowCheats = false;
	public static string cheatText = "xformisthebest";

	
	/// <summary>
	/// Nothing in this class assigns palette.
	/// </summary>
	public static Palette palette;
	/// <summary>
	/// Stores a reference to the table and copies nothing; the copy methods read and write that
	/// same table through this reference.
	/// </summary>
	public static void Init()
	{
		Globals = Data.GetGlobals();
	}
	
	public static void Start()
	{
		// Needs Init to have run and a "MedalProgression" entry whose d field holds the dictionary
		// form.
		medalProgression = GenericFunctionsScript.ConvertDicDictionaryToStringInt(Globals["MedalProgression"].d);
		
		// Each call to Start replaces Scripts.medalsManager with a fresh instance.
		Scripts.medalsManager = new MedalsManager();
		
		Options.SetVisuals();
		
		Languages.Init();
		
		// Only inside the Unity editor, so the game keeps updating while the editor window is not
		// focused; builds keep their own setting.
		if (Application.isEditor)
		{
			Application.runInBackground = true;
		}
		// Loads by scene name, so the scene must be in the build. Unity finishes the load on a
		// later frame, not inside this call.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
	}
	
	/// <summary>
	/// Each key is read through the field matching the C# type it lands in: s for strings, i for
	/// ints, b for bools, f for floats, d for dictionaries and l for lists. A missing key throws
	/// partway through, leaving earlier fields updated and later ones not.
	/// </summary>
	public static void CopyFromGlobalsToGameData ()
	{
		manDifficulty = Globals["ManDifficulty"].s;
		monsterDifficulty = Globals["MonsterDifficulty"].s;
		manOrMonster = Globals["ManOrMonster"].s;
		man = Globals["Man"].s;
		unit = Globals["Unit"].s;
		monsterAI = Globals["MonsterAI"].s;
		monsterUser = Globals["MonsterUser"].s;
		specialAttack = Globals["SpecialAttack"].s;
		mission = Globals["Mission"].i;
		manMission = Globals["ManMission"].i;
		monsterMission = Globals["MonsterMission"].i;
		skipToManGame = Globals["SkipToManGame"].b;
		skipToMonsterGame = Globals["SkipToMonsterGame"].b;
		showTutorial = Globals["ShowTutorial"].b;

		// Builds new dictionaries, so a reference to the old inventory held elsewhere no longer
		// sees the loaded values.
		manInventory = GenericFunctionsScript.ConvertDicDictionaryToStringInt(Globals["ManInventory"].d);
        localManInventory = GenericFunctionsScript.ConvertDicDictionaryToStringInt(Globals["LocalManInventory"].d);
		monsterInventory = GenericFunctionsScript.ConvertDicDictionaryToStringInt(Globals["MonsterInventory"].d);
        useUserLimitedSpecialAttacks = Globals["UseUserLimitedSpecialAttacks"].b;

		manMoney = Globals["ManMoney"].i;
		monsterMoney = Globals["MonsterMoney"].i;
		manCoins = Globals["ManCoins"].i;
		monsterCoins = Globals["MonsterCoins"].i;
		manScore = Globals["ManScore"].i;
		monsterScore = Globals["MonsterScore"].i;
        manLives = Globals["ManLives"].i;
		// Every list is reallocated on each call. Code that kept a reference to an earlier list
		// keeps the stale copy.
		unlockedMonsters = new List<string> ();
		unlockedManMissions = new List<string> ();
		unlockedMonsterMissions = new List<string> ();
		availableManMissions = new List<string> ();
		availableMonsterMissions = new List<string> ();
		unlockedUnits = new List<string> ();
		unlockedSpecialAttacks = new List<string> ();
		unlockedList = new List<string> ();
		newList = new List<string> ();
		// Only the s field of each entry is read, and table order is kept. For example, an l
		// holding entries with s "A" and "B" yields the list ["A", "B"].
		foreach (DicEntry dE in Globals["UnlockedMonsters"].l) {
			unlockedMonsters.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["UnlockedManMissions"].l) {
			unlockedManMissions.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["UnlockedMonsterMissions"].l) {
			unlockedMonsterMissions.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["AvailableMonsterMissions"].l) {
			availableMonsterMissions.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["AvailableManMissions"].l) {
			availableManMissions.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["UnlockedUnits"].l) {
			unlockedUnits.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["UnlockedSpecialAttacks"].l) {
			unlockedSpecialAttacks.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["UnlockedList"].l) {
			unlockedList.Add (dE.s);
		}
		foreach (DicEntry dE in Globals["NewList"].l) {
			newList.Add (dE.s);
		}
		unlockedMonsterNameGenerator = Globals["UnlockedMonsterNameGenerator"].b;
		unlockedMonsterSkins = Globals["UnlockedMonsterSkins"].b;
		unlockedMonsterBodyParts = Globals["UnlockedMonsterBodyParts"].b;
		unlockedMonsterSteroids = Globals["UnlockedMonsterSteroids"].b;
		manHealthUpgrades = Globals["ManHealthUpgrades"].i;
		manWeaponUpgrades = Globals["ManWeaponUpgrades"].i;
		manJetpackUpgrades = Globals["ManJetpackUpgrades"].i;
        localManHealthUpgrades = Globals["LocalManHealthUpgrades"].i;
        localManWeaponUpgrades = Globals["LocalManWeaponUpgrades"].i;
        localManJetpackUpgrades = Globals["LocalManJetpackUpgrades"].i;
        manHealthPerUpgrade = Globals["ManHealthPerUpgrade"].f;
		manFuelPerUpgrade = Globals["ManFuelPerUpgrade"].f;
		dailyMission = Globals["DailyMission"].i;
		thirdPersonCamera = Globals["ThirdPersonCamera"].b;
		invertMouseMan = Globals ["InvertMouseMan"].b;
		invertMouseMonster = Globals ["InvertMouseMonster"].b;
		manSensitivity = Globals ["ManSensitivity"].f;
		monsterSensitivity = Globals ["MonsterSensitivity"].f;
		joystickMultiplier = Globals ["JoystickMultiplier"].f;
		steamManager = Globals["SteamManager"].b;
		forceSteamRestart = Globals["ForceSteamRestart"].b;

        localMultiplayer = Globals["LocalMultiplayer"].b;
        localMen = Globals["LocalMen"].i;
        localMonster = Globals["LocalMonster"].i;
        splitscreenMode = Globals["SplitscreenMode"].s;
        // Replaces the empty list made by the field initializer with the stored contents.
        availableUnits = new List<string>();
        foreach (DicEntry dE in Globals["AvailableUnits"].l)
        {
            availableUnits.Add(dE.s);
        }
        availableSplitScreenUnits = new List<string>();
        foreach (DicEntry dE in Globals["AvailableSplitScreenUnits"].l)
        {
            availableSplitScreenUnits.Add(dE.s);
        }
        availableSplitScreenMonsters = new List<string>();
        // The key is spelled "AvailableSplitscreenMonsters", and the write-back in
        // CopyFromGameDataToGlobals uses the same spelling, so the round trip matches.
        foreach (DicEntry dE in Globals["AvailableSplitscreenMonsters"].l)
        {
            availableSplitScreenMonsters.Add(dE.s);
        }
        buildAI = Globals ["BuildAI"].b;
		buildAIOverride = Globals ["BuildAIOverride"].b;
		AIActive = Globals ["AIActive"].b;
		soundDebug = Globals ["SoundDebug"].b;
		noSoundOverride = Globals ["NoSoundOverride"].b;
		showDebugText = Globals ["ShowDebugText"].b;
        skipGetReady = Globals["SkipGetReady"].b;
        // A string key; the initial value empty means no panel is skipped to until the table
        // supplies one.
        skipToPanel = Globals["SkipToPanel"].s;
    }

	/// <summary>
	/// Scalar values are assigned onto the existing DicEntry objects in place, and dictionaries are
	/// replaced by fresh conversions. This method only updates the in-memory table.
	/// </summary>
	public static void CopyFromGameDataToGlobals ()
	{
		Globals["ManDifficulty"].s = manDifficulty;
		Globals["MonsterDifficulty"].s = monsterDifficulty;
		Globals["ManOrMonster"].s = manOrMonster;
		Globals["Man"].s = man;
		Globals["Unit"].s = unit;
		Globals["MonsterAI"].s = monsterAI;
		Globals["MonsterUser"].s = monsterUser;
		Globals["SpecialAttack"].s = specialAttack;
		Globals["Mission"].i = mission;
		Globals["ManMission"].i = manMission;
		Globals["MonsterMission"].i = monsterMission;
		Globals["SkipToManGame"].b = skipToManGame;
		Globals["SkipToMonsterGame"].b = skipToMonsterGame;
		Globals["ShowTutorial"].b = showTutorial;

		// Each inventory becomes a new dictionary object in the entry's d field, so the table
		// never shares the live Dictionary<string, int>.
		Globals["ManInventory"].d = GenericFunctionsScript.ConvertStringIntDictionaryToDic (manInventory);
        Globals["LocalManInventory"].d = GenericFunctionsScript.ConvertStringIntDictionaryToDic(localManInventory);
		Globals["MonsterInventory"].d = GenericFunctionsScript.ConvertStringIntDictionaryToDic (monsterInventory);
        Globals["UseUserLimitedSpecialAttacks"].b = useUserLimitedSpecialAttacks;

		Globals["ManMoney"].i = manMoney;
		Globals["MonsterMoney"].i = monsterMoney;
		Globals["ManCoins"].i = manCoins;
		Globals["MonsterCoins"].i = monsterCoins;
		Globals["ManScore"].i = manScore;
		Globals["MonsterScore"].i = monsterScore;
        Globals["ManLives"].i = manLives;
        // The list is cleared before refilling, so repeated saves don't pile up duplicates. Three
        // strings in unlockedMonsters give exactly three DicEntry items, even if the table held
        // five before. An empty field list leaves an empty table list.
        Globals["UnlockedMonsters"].l.Clear();
		foreach (string s in unlockedMonsters) {
			Globals["UnlockedMonsters"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedManMissions"].l.Clear();
		foreach (string s in unlockedManMissions) {
			Globals["UnlockedManMissions"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedMonsterMissions"].l.Clear();
		foreach (string s in unlockedMonsterMissions) {
			Globals["UnlockedMonsterMissions"].l.Add (new DicEntry (s));
		}
		Globals["AvailableManMissions"].l.Clear();
		foreach (string s in availableManMissions) {
			Globals["AvailableManMissions"].l.Add (new DicEntry (s));
		}
		Globals["AvailableMonsterMissions"].l.Clear();
		foreach (string s in availableMonsterMissions) {
			Globals["AvailableMonsterMissions"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedUnits"].l.Clear();
		foreach (string s in unlockedUnits) {
			Globals["UnlockedUnits"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedSpecialAttacks"].l.Clear();
		foreach (string s in unlockedSpecialAttacks) {
			Globals["UnlockedSpecialAttacks"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedList"].l.Clear();
		foreach (string s in unlockedList) {
			Globals["UnlockedList"].l.Add (new DicEntry (s));
		}
		Globals["NewList"].l.Clear();
		foreach (string s in newList) {
			Globals["NewList"].l.Add (new DicEntry (s));
		}
		Globals["UnlockedMonsterNameGenerator"].b = unlockedMonsterNameGenerator;
		Globals["UnlockedMonsterSkins"].b = unlockedMonsterSkins;
		Globals["UnlockedMonsterBodyParts"].b = unlockedMonsterBodyParts;
		Globals["UnlockedMonsterSteroids"].b = unlockedMonsterSteroids;
		Globals["ManHealthUpgrades"].i = manHealthUpgrades;
		Globals["ManWeaponUpgrades"].i = manWeaponUpgrades;
		Globals["ManJetpackUpgrades"].i = manJetpackUpgrades;
        Globals["LocalManHealthUpgrades"].i = localManHealthUpgrades;
        Globals["LocalManWeaponUpgrades"].i = localManWeaponUpgrades;
        Globals["LocalManJetpackUpgrades"].i = localManJetpackUpgrades;
        // Floats go into the f field, matching the field the loader reads them from.
        Globals["ManHealthPerUpgrade"].f = manHealthPerUpgrade;
		Globals["ManFuelPerUpgrade"].f = manFuelPerUpgrade;
		Globals["DailyMission"].i = dailyMission;
		Globals["ThirdPersonCamera"].b = thirdPersonCamera;
		Globals ["InvertMouseMan"].b = invertMouseMan;
		Globals ["InvertMouseMonster"].b = invertMouseMonster;
		Globals ["ManSensitivity"].f = manSensitivity;
		Globals ["MonsterSensitivity"].f = monsterSensitivity;
		Globals ["JoystickMultiplier"].f = joystickMultiplier;
		Globals["SteamManager"].b = steamManager;
		Globals["ForceSteamRestart"].b = forceSteamRestart;
		
		// Local multiplayer settings follow the same pattern: scalars are set in place, then the
		// three unit and monster lists are cleared and refilled below.
		Globals["LocalMultiplayer"].b = localMultiplayer;
        Globals["LocalMen"].i = localMen;
        Globals["LocalMonster"].i = localMonster;
        Globals["SplitscreenMode"].s = splitscreenMode;
        Globals["AvailableUnits"].l.Clear();
        foreach (string s in availableUnits)
        {
            Globals["AvailableUnits"].l.Add(new DicEntry(s));
        }
        Globals["AvailableSplitScreenUnits"].l.Clear();
        foreach (string s in availableSplitScreenUnits)
        {
            Globals["AvailableSplitScreenUnits"].l.Add(new DicEntry(s));
        }
        // Uses the same lowercase-s key as the loader; changing one spelling without the other
        // would break the round trip.
        Globals["AvailableSplitscreenMonsters"].l.Clear();
        foreach (string s in availableSplitScreenMonsters)
        {
            Globals["AvailableSplitscreenMonsters"].l.Add(new DicEntry(s));
        }
        Globals ["BuildAI"].b = buildAI;
		Globals ["BuildAIOverride"].b = buildAIOverride;
		Globals ["AIActive"].b = AIActive;
		Globals ["SoundDebug"].b = soundDebug;
		Globals ["NoSoundOverride"].b = noSoundOverride;
		Globals ["ShowDebugText"].b = showDebugText;
        // skipGetReady and skipToPanel are the last values written, mirroring the end of the load
        // method.
        Globals["SkipGetReady"].b = skipGetReady;
        Globals["SkipToPanel"].s = skipToPanel;
    }					
}
