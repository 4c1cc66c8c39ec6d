/*
 * Holds the split-screen match options (view layout, an order mode and fixed choice for each of
 * monsters, units and missions, a unit amount, and the number of rounds) as serialized fields
 * behind properties, and turns them into per-round playlists. Most setters only store the value;
 * the view setter also pushes the layout to GameData and CameraManager, and the two control
 * properties read and write ProfileManager's controls settings instead of a field here.
 * GetSplitScreenMissions, GetSplitScreenUnits and GetSplitScreenMonsters each parse
 * splitScreenBestOutOf into a round count and build a list for that count according to the order
 * mode: Fixed repeats the selected name, Random draws from a pool without back-to-back repeats,
 * and Sequential walks a list cyclically. Missions come from GetAvailableSplitScreenMissions;
 * units and monsters come from GameData's available lists filtered by what is unlocked. Each
 * result is written to the log before it is returned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

[Serializable]
public class SplitscreenSettings  {
    
    /// <summary>
    /// Entries are property names spelled as strings, so the compiler does not check them against
    /// the properties; a renamed property keeps its old entry here until this list is edited too.
    /// </summary>
    [HideInInspector] public List<string> ignoreItems = new List<string>{"splitScreenMonster", "splitScreenMonsterOrder", "splitScreenUnit", "splitScreenUnitAmount", "splitScreenUnitOrder", "splitScreenMission"};
    /// <summary>
    /// The round counts offered for splitScreenBestOutOf; each is a plain integer string, which the
    /// int.Parse calls in the Get methods rely on.
    /// </summary>
    [HideInInspector] public List<string> splitScreenBestOutOfs = new List<string>{"1", "3", "5", "7", "9"};
	
	/// <summary>Ways to order mode sequence in splitscreen</summary>
	public enum SplitScreenOrder { Random, Sequential, Fixed }
    /// <summary>Types of splitscreen view</summary>
    public enum SplitScreenViews { Horizontal, Vertical }
	
	/// <summary>
	/// No initializer, so this starts as Horizontal, the enum's first value.
	/// </summary>
	[SerializeField][ReadOnly] private SplitScreenViews SplitScreenView;
    [SerializeField][ReadOnly] private SplitScreenOrder SplitScreenMonsterOrder = SplitScreenOrder.Fixed;
    [SerializeField][ReadOnly] private string SplitScreenMonster = "Browser";
    [SerializeField][ReadOnly] private SplitScreenOrder SplitScreenUnitOrder = SplitScreenOrder.Fixed;
    [SerializeField][ReadOnly] private string SplitScreenUnit = "Tank";
    /// <summary>
    /// The setter accepts any int, including zero or negative values; nothing in this class reads
    /// it.
    /// </summary>
    [SerializeField][ReadOnly] private int SplitScreenUnitAmount = 10;
    [SerializeField][ReadOnly] private SplitScreenOrder SplitScreenMissionOrder = SplitScreenOrder.Fixed;
    /// <summary>
    /// Besides the Fixed case, Sequential mission order uses this as the first round and searches
    /// for it among the city names from GetAvailableSplitScreenMissions.
    /// </summary>
    [SerializeField][ReadOnly] private string SplitScreenMission = "Amsterdam";
    /// <summary>
    /// Kept as a string and parsed on every Get call; a value that is not an integer makes
    /// int.Parse throw FormatException.
    /// </summary>
    [SerializeField][ReadOnly] private string SplitScreenBestOutOf = "1";

    public SplitscreenSettings()
    {
    }

    /// <summary>Sets the splitscreen split layout to Horizontal / Vertical </summary>
    public SplitScreenViews splitScreenView {
        get {return SplitScreenView;}
        // GameData receives the enum's name, e.g. Vertical is stored as "Vertical", before
        // CameraManager re-applies the camera layout.
        set {SplitScreenView = value; GameData.splitscreenMode = SplitScreenView.ToString(); CameraManager.SetCameraLayout();}
    }
    
    /// <summary>Selects the order of monster game modes in splitscreen.Random: Decides a random order each git play, Sequential: Iterate through the list, Fixed: Play only the selected item</summary>
	public SplitScreenOrder splitScreenMonsterOrder
	{
		
		get {return SplitScreenMonsterOrder;}
        set {SplitScreenMonsterOrder = value;}
    }
    
    /// <summary>Set name of monster to use in splitscreen. Only applicable if SplitScreenOrder.Fixed is chosen. Eg. 'Tank'</summary>
	public string splitScreenMonster
    {
		
        get { return SplitScreenMonster; }
        set { SplitScreenMonster = value; }
    }
    
    /// <summary>Selects the order of unit game modes in splitscreen.Random: Decides a random order each git play, Sequential: Iterate through the list, Fixed: Play only the selected item</summary>
	public SplitScreenOrder splitScreenUnitOrder
	{
		
		get {return SplitScreenUnitOrder;}
        set {SplitScreenUnitOrder = value;}
    }
    
    /// <summary>Set name of unit to use in splitscreen. Only applicable if SplitScreenOrder.Fixed is chosen. Eg. 'Tank'</summary>
	public string splitScreenUnit
    {
		
        get { return SplitScreenUnit; }
        set { SplitScreenUnit = value; }
    }
    
    /// <summary>Set number of lives in a death match splitscreen game. Ignored in other game modes.</summary>
	public int splitScreenUnitAmount
    {
		
        get { return SplitScreenUnitAmount; }
        set { SplitScreenUnitAmount = value; }
    }
    
    /// <summary>Selects the order of mission game modes in splitscreen.Random: Decides a random order each git play, Sequential: Iterate through the list, Fixed: Play only the selected item</summary>
	public SplitScreenOrder splitScreenMissionOrder
	{
		
		get {return SplitScreenMissionOrder;}
        set {SplitScreenMissionOrder = value;}
    }
    
    /// <summary>Set name of mission to use in splitscreen. Only applicable if SplitScreenOrder.Fixed is chosen. Eg. 'Amsterdam'</summary>
	public string splitScreenMission
    {
		
        get { return SplitScreenMission; }
        set { SplitScreenMission = value; }
    }
    
    /// <summary>Set number of missions to play in splitscreen. Can be 1, 3, 5, 7 or 9.</summary>
	public string splitScreenBestOutOf
    {
		
        get { return SplitScreenBestOutOf; }
        set { SplitScreenBestOutOf = value; }
    }
    
    /// <summary>Set control scheme for player one. Eg. 'Keyboard' or 'XBox'</summary>
    public ControlsSettings.ControlSchemes controlsPlayer1
    {
        // No backing field here: both control properties read and write straight through to the
        // profile's controlsSettings, so changes land there.
        get { return ProfileManager.settingsData.controlsSettings.controlsPlayer1; }
        set { ProfileManager.settingsData.controlsSettings.controlsPlayer1 = value; }
    }
    
    /// <summary>Set control scheme for player two. Eg. 'Keyboard' or 'XBox'</summary>
    public ControlsSettings.ControlSchemes controlsPlayer2
    {
        get { return ProfileManager.settingsData.controlsSettings.controlsPlayer2; }
        set { ProfileManager.settingsData.controlsSettings.controlsPlayer2 = value; }
    }
    
    public List<string> GetAvailableSplitScreenMissions() {

        // Copy first so the merge below does not add to GameData's own list; repeated names
        // already inside the man list are kept.
        List<string> unlockedMissions = new List<string>(GameData.unlockedManMissions);
        //merge unlocked missions, removing duplicates
        foreach (string tmpMission in GameData.unlockedMonsterMissions)
        {
            // Merging is deduplicated by mission key only, with man missions first and new monster
            // missions appended in their own order.
            if (!unlockedMissions.Contains(tmpMission))
            {
                unlockedMissions.Add(tmpMission);
            }
        }
            
        List<string> tmpSplitScreenMissions = new List<string>();
        //convert the mission names like var_missionA for missionB to names displayed in SplitScreenSetup.
        foreach (string missionName in unlockedMissions) {
            // Each key is swapped for its shared-data "city" string, so the returned list holds
            // display names, in the same order as the merged keys.
            tmpSplitScreenMissions.Add(Data.Shared["Missions"].d[missionName].d["city"].s);
        }
        
        return tmpSplitScreenMissions;
    }

    public List<string> GetSplitScreenMissions() {
        // Round count, e.g. "5" gives 5 entries in the result.
        int length = int.Parse(splitScreenBestOutOf);
        List<string> tmpSplitScreenMissions = new List<string> ();
        
        //get list of missions
        List<string> loadedSplitScreenMissions = GetAvailableSplitScreenMissions ();

        //order missions appropriately
        if (splitScreenMissionOrder == SplitScreenOrder.Fixed) {
            // Fixed mode uses the selected name directly, without checking it against the unlocked
            // missions.
            tmpSplitScreenMissions.Fill(splitScreenMission, length);
        } else {
            // A single mission fills every round, as for units and monsters: the no-repeat rule
            // below could never be met with one choice.
            if (splitScreenMissionOrder == SplitScreenOrder.Random && loadedSplitScreenMissions.Count == 1) {
                tmpSplitScreenMissions.Fill(loadedSplitScreenMissions[0], length);
            } else if (splitScreenMissionOrder == SplitScreenOrder.Random) {
                // Working pool for draws without replacement; a name is removed once chosen so
                // every name is used before any comes back.
                List<string> listForRandom = new List<string> (loadedSplitScreenMissions);
                string missionName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                tmpSplitScreenMissions.Add (missionName);
                listForRandom.Remove (missionName);

                // With one round the first draw is enough and the loop is skipped.
                if (tmpSplitScreenMissions.Count != length) {
                    do {
                        missionName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                        // A draw equal to the last added name is rejected and redrawn; after a
                        // refill the pool again holds that last name, so this check stops a repeat
                        // across the refill. Trace with A, B, C and 5 rounds: B; A; C; refill, C
                        // rejected, A; B, giving B, A, C, A, B.
                        if (tmpSplitScreenMissions[tmpSplitScreenMissions.Count - 1] != missionName) {
                            tmpSplitScreenMissions.Add (missionName);
                            listForRandom.Remove (missionName);
                            if (listForRandom.Count == 0) {
                                // Refill once exhausted so rounds beyond the list size can still
                                // be drawn.
                                listForRandom = new List<string> (loadedSplitScreenMissions);
                            }
                        }
                    } while (tmpSplitScreenMissions.Count != length);
                }
            }
            if (splitScreenMissionOrder == SplitScreenOrder.Sequential) {
                // Looks up the selected name among the city names; if it is absent, IndexOf gives
                // -1, so the next step starts at index 0.
                int index = loadedSplitScreenMissions.IndexOf(splitScreenMission);
                tmpSplitScreenMissions.Add (splitScreenMission);
                for (int i = 1; i < length; i++) {
                    index++;
                    // Wraps around the list: with A, B, C, selected B and 5 rounds, indexes 2, 3,
                    // 4, 5 give C, A, B, C after B.
                    tmpSplitScreenMissions.Add (loadedSplitScreenMissions[index % loadedSplitScreenMissions.Count]);
                }
            }
        }

        // Joins the names with ", " (leaving a trailing separator) for the debug log only; the
        // returned list is unaffected.
        string missionList = string.Empty;
        foreach (string splitScreenMissionName in tmpSplitScreenMissions)
        {
            missionList += splitScreenMissionName + ", ";
        }
        Debug.Log("MISSIONS = " + missionList);

        return tmpSplitScreenMissions;
    }

    public List<string> GetSplitScreenUnits() {
        // Same round count parsing as for missions.
        int length = int.Parse(splitScreenBestOutOf);
        List<string> tmpUnits = new List<string>();
        List<string> tmpSplitScreenUnits = new List<string>();
        
        //order units appropriately
        if (splitScreenUnitOrder == SplitScreenOrder.Fixed) {
            tmpSplitScreenUnits.Fill(splitScreenUnit, length);
        } else {
            // Keeps only unlocked units, preserving the order of availableSplitScreenUnits, which
            // Sequential order relies on.
            foreach (string aString in GameData.availableSplitScreenUnits) {
                if (GameData.unlockedUnits.Contains(aString)) {
                    tmpUnits.Add (aString);
                }
            }

            // A single unlocked unit fills every round; the no-repeat rule in Random could never
            // accept a second pick.
            if (tmpUnits.Count == 1) {
                tmpSplitScreenUnits.Fill(tmpUnits[0], length);
            } else {
                if (splitScreenUnitOrder == SplitScreenOrder.Random) {
                    List<string> listForRandom = new List<string> (tmpUnits);
                    // Same draw-without-replacement and no-back-to-back scheme as for missions.
                    string unitName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                    tmpSplitScreenUnits.Add (unitName);
                    listForRandom.Remove (unitName);

                    if (tmpSplitScreenUnits.Count != length) {
                        do {
                            unitName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                            if (tmpSplitScreenUnits [tmpSplitScreenUnits.Count - 1] != unitName) {
                                tmpSplitScreenUnits.Add (unitName);
                                listForRandom.Remove (unitName);
                                if (listForRandom.Count == 0) {
                                    listForRandom = new List<string> (tmpUnits);
                                }
                            }
                        } while (tmpSplitScreenUnits.Count != length);
                    }
                }
                if (splitScreenUnitOrder == SplitScreenOrder.Sequential) {
                    // Unlike missions, Sequential units always start from the first unlocked unit
                    // rather than from splitScreenUnit, cycling in list order: X, Y with 3 rounds
                    // gives X, Y, X.
                    List<string> listForRandom = new List<string> (tmpUnits);
                    // A do-while, so at least one unit is added even before the count is checked.
                    do {
                        string unitName = listForRandom [0];
                        tmpSplitScreenUnits.Add (unitName);
                        listForRandom.Remove (unitName);
                        if (listForRandom.Count == 0) {
                            listForRandom = new List<string> (tmpUnits);
                        }
                    } while (tmpSplitScreenUnits.Count != length);
                }
            }
        }
        
        string unitList = string.Empty;
        foreach (string splitScreenUnitName in tmpSplitScreenUnits)
        {
            unitList += splitScreenUnitName + ", ";
        }
        Debug.Log("UNITS = " + unitList);
        return tmpSplitScreenUnits;
    }

    /// <summary>
    /// Mirrors GetSplitScreenUnits step for step, using the monster lists and monster settings.
    /// </summary>
    public List<string> GetSplitScreenMonsters() {
        int length = int.Parse(splitScreenBestOutOf);
        List<string> tmpMonsters = new List<string> ();
        List<string> tmpSplitScreenMonsters = new List<string>();
        
        //order monster games appropriately
        if (splitScreenMonsterOrder == SplitScreenOrder.Fixed) {
            tmpSplitScreenMonsters.Fill(splitScreenMonster, length);
        } else {
            // Only monsters that are both offered for split screen and unlocked are kept, in
            // availableSplitScreenMonsters order.
            foreach (string aString in GameData.availableSplitScreenMonsters) {
                if (GameData.unlockedMonsters.Contains (aString)) {
                    tmpMonsters.Add (aString);
                }
            }

            if (tmpMonsters.Count == 1) {
                tmpSplitScreenMonsters.Fill(tmpMonsters[0], length);
            } else {
                if (splitScreenMonsterOrder == SplitScreenOrder.Random) {
                    List<string> listForRandom = new List<string> (tmpMonsters);
                    string monsterName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                    tmpSplitScreenMonsters.Add (monsterName);
                    listForRandom.Remove (monsterName);

                    if (tmpSplitScreenMonsters.Count != length) {
                        do {
                            monsterName = listForRandom [UnityEngine.Random.Range (0, listForRandom.Count)];
                            if (tmpSplitScreenMonsters [tmpSplitScreenMonsters.Count - 1] != monsterName) {
                                tmpSplitScreenMonsters.Add (monsterName);
                                listForRandom.Remove (monsterName);
                                if (listForRandom.Count == 0) {
                                    listForRandom = new List<string> (tmpMonsters);
                                }
                            }
                        } while (tmpSplitScreenMonsters.Count != length);
                    }
                }
                // Cycles from the first unlocked monster, ignoring splitScreenMonster, as
                // Sequential units do.
                if (splitScreenMonsterOrder == SplitScreenOrder.Sequential) {
                    List<string> listForRandom = new List<string> (tmpMonsters);
                    do {
                        string monsterName = listForRandom [0];
                        tmpSplitScreenMonsters.Add (monsterName);
                        listForRandom.Remove (monsterName);
                        if (listForRandom.Count == 0) {
                            listForRandom = new List<string> (tmpMonsters);
                        }
                    } while (tmpSplitScreenMonsters.Count != length);
                }
            }
        }
        
        string monsterList = string.Empty;
        foreach (string splitScreenMonsterName in tmpSplitScreenMonsters)
        {
            monsterList += splitScreenMonsterName + ", ";
        }
        Debug.Log("MONSTERS = " + monsterList);
        return tmpSplitScreenMonsters;
    }
    
    /// <summary>
    /// Leaves ignoreItems unchanged, so all six entries set at construction stay listed.
    /// </summary>
    public void UpdateIgnoreList() {
		
    }
}
