/*
 * Loads a numbered mission from the shared data tables, builds its city and characters, tracks
 * city health and score during play, and ends the mission by writing results into the user
 * profile. Initialize must run first, and SetupMission and GetMissionProgress call it when needed.
 * It reuses or creates a persistent holder object, attaches the visualizer and takes the progress
 * list from the profile. SetupMission then parses the mission data, snapshots inventories,
 * initializes the other managers, loads prefabs, sums destructible health and value, and spawns
 * the player, monster and AI units. During play the Update and AddScore methods change the totals
 * in missionData, and EndMission either hands over to an end-game cutscene or shows results,
 * recording progress and rewards. All state lives in static fields, so each mission overwrites the
 * previous one's.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MissionManager
{
	/// <summary>
	/// Set true only at the end of Initialize; together with a missing holder it triggers lazy
	/// re-initialization.
	/// </summary>
	public static bool initialized = false;
	/// <summary>
	/// Kept across scene loads; it hosts the MissionVisualizer and, when used, the
	/// MonsterIntroduction component.
	/// </summary>
	public static GameObject missionHolder;
	/// <summary>
	/// Replaced on every GetMissionData call, including the one made from GiveMissionUnlocks.
	/// </summary>
	public static MissionData missionData;
	public static MissionProgressData currentMissionProgress;
	/// <summary>
	/// The profile's own list when the profile has entries; otherwise a default list built by
	/// CreateDefaultMissionProgress.
	/// </summary>
	public static List<MissionProgressData> missionProgress;
	public static MissionVisualizer missionVisualizer;
	public static MonsterIntroduction monsterIntroduction;
	public static bool monsterIntroductionActive = false;
	public static bool cinematicActive = false;
	public static bool missionActive = false;
	/// <summary>
	/// Set once EndMission takes the results branch; after that, AddScore and further EndMission
	/// calls return early.
	/// </summary>
	public static bool missionDone = false;
	/// <summary>
	/// True while an end-game cutscene started by EndMission is running.
	/// </summary>
	public static bool endGameActive = false;
	/// <summary>
	/// Holds the last result passed to EndMission, even when that call is then rejected as a
	/// repeat.
	/// </summary>
	public static string missionResult = string.Empty;
	
	/// <summary>
	/// Reuses an existing "_Mission" object when one is in the scene, so a reload doesn't create a
	/// second holder.
	/// </summary>
	public static void Initialize()
	{
		Debug.Log("[MissionManager] Initialize called.");
		
		var holderObject = GameObject.Find("_Mission");
		
		if(holderObject == null)
		{
			missionHolder = new GameObject("_Mission");
		}
		else
		{
			missionHolder = holderObject;
		}
		
		// Keeps the holder and its components alive across scene changes, so the lazy check in
		// SetupMission normally finds it.
		GameObject.DontDestroyOnLoad(missionHolder);

		missionVisualizer = missionHolder.AddComponent<MissionVisualizer>();

		// Reads the profile loaded by ProfileManager, so that profile must be loaded before this
		// runs.
		missionProgress = ProfileManager.profileVisualizer.profileData.missionProgress;
		
		// An empty list is treated like a missing one: one fresh entry per mission in the shared
		// table.
		if (missionProgress == null || missionProgress.Count == 0)
		{
			missionProgress = CreateDefaultMissionProgress();
		}
		missionVisualizer.missionProgress = missionProgress;

		initialized = true;

	}

	/// <summary>
	/// GetMissionData must come before StoreInventories and InitializeManagers, because both read
	/// missionData.type. The world prefab loads before the object scan, and the scan sums the
	/// health totals before the characters spawn.
	/// </summary>
	public static void SetupMission(int aMission)
	{
        if (!initialized || !missionHolder)
        {
            Initialize();
        }

        // Clears flags and scores left over from the previous run.
        missionDone = false;
        missionActive = false;
        endGameActive = false;
        GameData.manScore = 0;
        GameData.monsterScore = 0;

        // Split-screen picks the next city from a queue and refills it when empty. For example, a
        // queue of Paris and Rome plays Paris and leaves Rome for the next match. If no mission's
        // city matches, aMission stays as passed.
        if (GameData.localMultiplayer)
        {
            if (GameData.splitScreenMissions.Count == 0)
            {
                GameData.splitScreenMissions = ProfileManager.settingsData.splitscreenSettings.GetSplitScreenMissions();
            }

            ProfileManager.settingsData.splitscreenSettings.splitScreenMission = GameData.splitScreenMissions[0];
            GameData.splitScreenMissions.RemoveAt(0);

            // Checks Mission1 through Mission30 for the matching city name.
            for (int i = 1; i < 31; ++i)
            {
                if (Data.Shared["Missions"].d["Mission" + i].d["city"].s == ProfileManager.settingsData.splitscreenSettings.splitScreenMission)
                {
                    aMission = i;
                    break;
                }
            }
            // Only the split-screen path writes the chosen number back to GameData.mission.
            GameData.mission = aMission;
        }

		missionData = GetMissionData(aMission);
		currentMissionProgress = GetMissionProgress(aMission);
		missionVisualizer.mission = missionData;
		missionVisualizer.currentMissionProgress = currentMissionProgress;
		missionVisualizer.missionProgress = missionProgress;

		// Snapshot taken before play so RefundInventory can restore the inventories later.
		StoreInventories ();

		InitializeManagers();

		GameObject objectHolder = Loader.LoadGameObject("World/" + missionData.prefab + "_Prefab");
		// Missions whose city isn't in the built-in list reuse a base city prefab, so its
		// landmarks are swapped before the scan below.
		if (missionData.additionalMission)
			ReplaceLandmarks();
		// Initiate city
		List<string> surpriseMaterials = new List<string>{"MiscCat_Prefab", "MiscCow_Prefab", "MiscSheep_Prefab", "MiscPig_Prefab"};
		
		// The order of the checks decides which component each object gets. The four exact names
		// come first, so "MiscCow_Prefab" becomes an Animal rather than a Destructible. "Building"
		// is checked before "Misc". Water only gets layer 4 and adds no score.
		object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
		float[] missionScoreValues;
		
		foreach(object obj in objects)
		{
			// Reset for each object so values from the previous object aren't counted again.
			missionScoreValues = new float[0];
			GameObject gameObj = (GameObject)obj;
			if(surpriseMaterials.Contains(gameObj.gameObject.name))
			{
				missionScoreValues = gameObj.gameObject.AddComponent<Animal>().Initialize();
			}
			else if(gameObj.gameObject.name.IndexOf("Building") != -1)
			{
				missionScoreValues = gameObj.gameObject.AddComponent<DestructibleBuilding>().Initialize();
			}
			else if(gameObj.gameObject.name.IndexOf("Misc") != -1)
			{
				missionScoreValues = gameObj.gameObject.AddComponent<Destructible>().Initialize();
			}
			else if(gameObj.gameObject.name.IndexOf("Foliage") != -1)
			{
				missionScoreValues = gameObj.gameObject.AddComponent<Destructible>().Initialize();
			}
			else if(gameObj.gameObject.name.IndexOf("Water") != -1)
			{
				gameObj.gameObject.layer = 4;
			}
				
			// Initialize returns health, value and type; arrays shorter than three are ignored.
			// For example, [200, 50, 1] adds 200 to cityHealth and buildingsHealth and 50 to
			// cityValue and buildingsValue. Any type other than 1 goes to the misc totals.
			if(missionScoreValues.Length > 2)
			{
				// index 2 is the building type from the destructible counter
				if(missionScoreValues[2] == 1)
				{
					missionData.missionScore.cityHealth += missionScoreValues[0];
					missionData.missionScore.cityValue += (int)missionScoreValues[1];
					// storing the total amount of health for all the buildings
					missionData.missionScore.buildingsHealth += missionScoreValues[0];
					// storing the total value of all the buildings
					missionData.missionScore.buildingsValue += (int)missionScoreValues[1];
				}
				else
				{
					missionData.missionScore.cityHealth += missionScoreValues[0];
					missionData.missionScore.cityValue += (int)missionScoreValues[1];
					// storing the total amount of health for misc.
					missionData.missionScore.miscHealth += missionScoreValues[0];
					// storing the total value of all misc
					missionData.missionScore.miscValue += (int)missionScoreValues[1];
				}
			}
		}
		// Maxima are fixed once after the scan, so each percentage starts at 1 and later updates
		// divide by these values.
		missionData.missionScore.maxCityHealth = missionData.missionScore.cityHealth;
		missionData.missionScore.cityHealthAsPercentage = missionData.missionScore.cityHealth/missionData.missionScore.maxCityHealth;
		missionData.missionScore.maxBuildingsHealth = missionData.missionScore.buildingsHealth;
		missionData.missionScore.buildingsHealthAsPercentage = missionData.missionScore.buildingsHealth/missionData.missionScore.maxBuildingsHealth;
		missionData.missionScore.maxMiscHealth = missionData.missionScore.miscHealth;
		missionData.missionScore.miscHealthAsPercentage = missionData.missionScore.miscHealth/missionData.missionScore.maxMiscHealth;
		// Initiate smoke effects
		GameObject cityObject = Loader.LoadGameObject("World/" + missionData.prefab + "Misc_Prefab");
		GameObject smokesObject = cityObject.transform.Find("Effects").gameObject;
		int effectCount = smokesObject.transform.childCount;
		GameObject effect = null;
		for(int i = effectCount-1; i >= 0; i--)
		{
			effect = smokesObject.transform.GetChild(i).gameObject;
			if(effect.name.Contains("Smoke"))
			{
				LayerMask layerMask = 8193; // Terrain and Default
				
				RaycastHit hit;
				// The ray starts 5 units above the effect and reaches 100 units down. A hit only
				// reparents the smoke to the hit object; assigning transform.parent keeps the
				// world position, so the smoke then moves with that object.
				Ray ray = new Ray(effect.transform.position + new Vector3(0.0f, 5.0f, 0.0f), new Vector3(0.0f, -1.0f, 0.0f));
				bool raycast = Physics.Raycast(ray, out hit, 100.0f, layerMask);
				if(raycast)
				{
					// Snap smoke to terrain, just a little different for each type
					effect.transform.parent = hit.collider.gameObject.transform;
				}
			}            
		}

        // Split-screen spawns localMen men and then localMonster monsters, each numbered from 1.
        // Single player spawns only the side being played.
        if (GameData.localMultiplayer)
        {
            for (int i = 1; i <= GameData.localMen; i++)
            {
                SetupMan(i, true);
            }

            // Spawn all monsters
            for (int i = 1; i <= GameData.localMonster; ++i)
            {

                SetupMonster(i, CharacterManager.Controller.User);
            }

        }
        else if (missionData.type == MissionData.Types.Man)
        {
            SetupMan(1, true);
        }
		else
		{
			SetupMonster(1, CharacterManager.Controller.User);
		}
			
		// The monster side runs as AI in single-player monster missions, or whenever
		// buildAIOverride is set.
		bool IsMonsterAI = false;
		if(missionData.type == MissionData.Types.Monster && !GameData.localMultiplayer)
		{
			IsMonsterAI = true;
		}
		else if(GameData.buildAIOverride)
		{
			IsMonsterAI = true;
		}
		
		if(IsMonsterAI)
		{
			// Load dummies if monster is AI
			GameObject dummies = Loader.LoadGameObject("World/" + missionData.prefab + "Dummies_Prefab");
			// BuildAIUnits finds containers by name, so the dummies prefab has to be loaded first.
			BuildAIUnits(missionData.monsterMission);
		}
		
		AmbientManager.SetAmbientStyle(missionData.ambient);
		Options.SetHighEndWater(ProfileManager.settingsData.graphicsSettings.waterQuality);
		// Hidden coins are only placed in single player.
		if(!GameData.localMultiplayer)
		{
			SetupHiddenCoins();
		}
		
		// Load missionSpecifics
		MissionSpecifics missionSpecifics = new MissionSpecifics();
		missionSpecifics.Initialize(missionData.number);

		if(TestManager.testMode)
		{
			TestManager.StartTestMode(missionHolder);	
			TestManager.LogStart(missionData);
		}
	}
	
	/// <summary>
	/// Fills a new MissionData from the "Missions" table, then its man and monster parts from their
	/// own tables, all under the same "Mission"+n key. It also sets the static missionData as a
	/// side effect.
	/// </summary>
	public static MissionData GetMissionData(int aMission)
	{
		MissionData missionData = new MissionData();
		
		missionData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Missions"].d["Mission" + aMission].d, string.Empty, missionData) as MissionData;
		missionData.manMission = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["ManMissions"].d["Mission" + aMission].d, string.Empty, missionData.manMission) as MissionManData;
		missionData.monsterMission = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MonsterMissions"].d["Mission" + aMission].d, string.Empty, missionData.monsterMission) as MissionMonsterData;
		missionData.missionScore = new MissionScoreData();
		
		missionData.number = aMission;

        // Split-screen takes precedence over the man-or-monster choice.
        if (GameData.localMultiplayer)
        {
            missionData.type = MissionData.Types.LocalMultiplayer;
        }
        else if (GameData.manOrMonster == "Man")
        {
            missionData.type = MissionData.Types.Man;
        }
        else
        {
            missionData.type = MissionData.Types.Monster;
        }

		missionData.allowPickups = true;
		// Man score is off only in Monster missions and monster score only in Man missions, so
		// split-screen keeps both.
		missionData.manScoreEnabled = missionData.type != MissionData.Types.Monster;
		missionData.monsterScoreEnabled = missionData.type != MissionData.Types.Man;
		
		string cityList = "Amsterdam, Paris, London, Rome, Berlin, RioDeJaneiro, NewYork, Sydney, Moscow, Tokyo, Havana, Cairo, Nairobi, Stockholm, Barcelona, Toronto, Istanbul, Bangkok, MexicoCity";
		// Contains is a substring test on the joined text: "Paris" is listed, so additionalMission
		// is false, and any city not in the text gives true.
		missionData.additionalMission = cityList.Contains(missionData.city) ? false : true;
						
		// Split-screen always reads "ManMedium" and "MonsterMedium"; otherwise the key is the side
		// name followed by that side's difficulty from GameData.
		string difficulty = missionData.type == MissionData.Types.LocalMultiplayer ? "Medium" : GameData.manDifficulty;
		missionData.manMission.difficultyData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Difficulty"].d["Man" + difficulty].d, string.Empty , missionData.manMission.difficultyData) as MissionDifficultyData;
		difficulty = missionData.type == MissionData.Types.LocalMultiplayer ? "Medium" : GameData.monsterDifficulty;
		missionData.monsterMission.difficultyData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Difficulty"].d["Monster" + difficulty].d, string.Empty, missionData.monsterMission.difficultyData) as MissionDifficultyData;
		
		// monsterMission.units names a list in "MonsterUnits". Its "Container_Unit" strings are
		// appended to unitsList for BuildAIUnits.
		foreach (DicEntry entry in Data.Shared["MonsterUnits"].d[missionData.monsterMission.units].l)
		{
			missionData.monsterMission.unitsList.Add(entry.s);			
		}
		MissionManager.missionData = missionData;
		return missionData;
	}
	
	/// <summary>
	/// Must run after GetMissionData, because the crate check reads missionData.type. Crates are
	/// set up only for Man missions and split-screen.
	/// </summary>
	public static void InitializeManagers()
	{
		PoolManager.Initialize();
		SpawnerManager.Initialize();
		PickUpManager.Initialize();
		TargetManager.Initialize ();
		CharacterManager.Initialize();
		LightManager.Initialize();
		UnitManager.Initialize();
		DestructibleManager.Initialize();
		ProjectileManager.Initialize();
		EffectManager.Initialize();
		ImpactManager.Initialize();
		ExplosionManager.Initialize();
		AreaDamageManager.Initialize();
		DestructionManager.Initialize();
		InputManager.Reset();
		MinionManager.Initialize();
		CivilianManager.Initialize();
        if (missionData.type == MissionData.Types.Man || GameData.localMultiplayer)
		{
			CrateManager.Initialize();
		}
		LevelAttackManager.Initialize();
	}
	
	public static void ResetManagers()
	{
		
	}
	
	
	/// <summary>
	/// Builds one entry per key in the "Missions" table, numbered 1 to Count to match the
	/// "Mission"+n keys. It also assigns the static list before returning it.
	/// </summary>
	public static List<MissionProgressData> CreateDefaultMissionProgress()
	{
		missionProgress = new List<MissionProgressData>();
		
		int missionCount = Data.Shared["Missions"].d.Count;
		for (int i = 1; i <= missionCount; ++i)
		{
			MissionProgressData missionProgressData = new MissionProgressData();
			missionProgressData.mission = i;
			missionProgress.Add(missionProgressData);
		}
		
		return missionProgress;
	}
	
	/// <summary>
	/// Linear search by mission number. With no match it logs an error and returns null.
	/// </summary>
	public static MissionProgressData GetMissionProgress(int aMission)
	{
		if (!initialized || !missionHolder)
		{
			Initialize();
		}
		
		foreach (MissionProgressData missionProgressData in missionProgress)
		{
			if (missionProgressData.mission == aMission)
			{
				return missionProgressData;
			}
		}
		
		Debug.LogError("[MissionManager] GetMissionProgress() No such mission number: " + aMission);
		return null;
	}
	
	/// <summary>
	/// Replaces the entry with the same mission number in place. index counts up with the loop and
	/// stops on the match; for example, with missions 1, 2, 3, storing mission 2 writes index 1.
	/// </summary>
	public static void StoreMissionProgress(MissionProgressData aMissionProgress)
	{
		int index = -1;
		foreach(MissionProgressData missionProgressData in missionProgress)
		{
			++index;
			if (missionProgressData.mission == aMissionProgress.mission)
			{
				break;
			}
		}
		missionProgress[index] = aMissionProgress;
	}
	
	/// <summary>
	/// Builds a field name from the side and the property, so "Completed" for Man sets
	/// "manCompleted". ChangeType converts the value to the field's type; for a bool field the
	/// string "true" becomes true. The capitalized name, here "ManCompleted", goes to UpdateMedals.
	/// Each call stores the entry and saves the profile.
	/// </summary>
	public static void UpdateMissionProgress(string aSubProperty, object aValue)
	{
		Debug.Log("[MissionManager] UpdateMissionProgress received for mission: " + GameData.mission.ToString());
		currentMissionProgress = GetMissionProgress(GameData.mission);

		string manOrMonster = GameData.manOrMonster == "Man" ? "man" : "monster";
		string mergedString = manOrMonster + aSubProperty;
		// GetField returns null when no public field has that name, and SetValue then throws.
		System.Reflection.FieldInfo fieldInfo = currentMissionProgress.GetType().GetField(mergedString);
		fieldInfo.SetValue(currentMissionProgress, System.Convert.ChangeType(aValue, fieldInfo.FieldType));
		
		
		string valueFirstLetterUpper = mergedString[0].ToString().ToUpper() + mergedString.Substring(1, mergedString.Length-1);
		Scripts.interfaceScript.UpdateMedals(valueFirstLetterUpper);
		
		StoreMissionProgress(currentMissionProgress);
		ProfileManager.SaveUserProfile();
	}

    /// <summary>
    /// Finds the table entry whose city equals this mission's prefab, which is the base city loaded
    /// above, and pairs its landmarks in order with missionData.landMarks. For example, originals
    /// A, B, C with new X, None: A is replaced by X, B is removed, and C is removed because nothing
    /// is left. Every original is destroyed.
    /// </summary>
    private static void ReplaceLandmarks()
    {
        Dictionary<string, DicEntry> tempMission = new Dictionary<string, DicEntry>();
        for (int i = 1; i <= 31; ++i)
        {
            tempMission = Data.Shared["Missions"].d["Mission" + i].d;
            if (tempMission["city"].s == missionData.prefab)
            {
                break;
            }
        }
        
        List<string> originalBuildings = new List<string>();
        foreach (DicEntry entry in tempMission["landMarks"].l)
        {
            originalBuildings.Add(entry.s);
        }
        
        List<string> newBuildings = new List<string>();
        foreach (string item in missionData.landMarks)
        {
            newBuildings.Add(item);
        }
        
        foreach (string item in originalBuildings)
        {
            GameObject obj = GameObject.Find(item + "_Prefab");
            if (newBuildings.Count > 0)
            {
                if (newBuildings[0] != "None")
                {
                    // The new building takes the original's parent, local position and rotation,
                    // so it sits in the same spot.
                    GameObject Building = Loader.LoadGameObject("Buildings/" + newBuildings[0] + "_Prefab");
                    Building.transform.parent = obj.transform.parent;
                    Building.transform.localPosition = obj.transform.localPosition;
                    Building.transform.localRotation = obj.transform.localRotation;
                    // Gives the loaded building a collider.
                    Building.AddComponent<MeshCollider>();
                }
                newBuildings.RemoveAt(0);
            }
            // DestroyImmediate, unlike Destroy, removes the object before the object scan that
            // follows in SetupMission, so the old landmark isn't counted.
            GameObject.DestroyImmediate(obj);
        }
    }

    private static GameObject SetupManBase()
    {
        return SetupManBase(1);
    }

	/// <summary>
	/// Uses the "ManSpawn"+n dummy, or makes one at a random point within 80 units of the origin.
	/// The base is placed on the ground under it, and the returned spawn location faces the
	/// monster's spawn.
	/// </summary>
	private static GameObject SetupManBase(int aPosition)
	{
		GameObject manSpawnDummy = GameObject.Find("ManSpawn" + aPosition + "_Dummy");

        if(manSpawnDummy == null)
        {
			manSpawnDummy = new GameObject("ManSpawn" + aPosition + "_Dummy");
			manSpawnDummy.transform.position = Random.insideUnitSphere * 80;
        }

        // Get the ManSpawnBase
        GameObject manSpawnBase = Loader.LoadGameObject("ManSpawnBase/ManSpawnBase_Prefab");

        // Find desired y position via raycasting
        Rigidbody manSpawnBaseRigidBody = manSpawnBase.AddComponent<Rigidbody>();
        // A non-kinematic body with frozen rotation and drag 9 lets the base settle under physics
        // without tipping.
        manSpawnBaseRigidBody.isKinematic = false;
        manSpawnBaseRigidBody.freezeRotation = true;
        manSpawnBaseRigidBody.drag = 9;

        // Raycast to fix the position
        Ray ray = new Ray(manSpawnDummy.transform.position + new Vector3(0, 100, 0), new Vector3(0, -1, 0));
        RaycastHit hit;
        // The ray starts 100 units above the dummy and reaches 300 units, so the ground must lie
        // between 100 above and 200 below it. On a miss the base stays where it was loaded.
        bool raycast = Physics.Raycast(ray, out hit, 300.0f);
        if (raycast)
        {
            manSpawnBase.transform.position = hit.point;
        }

        // Find the flag dummy placeholder
        GameObject flagDummy = GenericFunctionsScript.FindChild(manSpawnBase, "BaseFlag_Dummy");

        // Load the flag
        GameObject Flag = Loader.LoadGameObject("ManSpawnBase/Flag" + missionData.flag + "_Prefab");

        // Place the flag on the dummy
        // Reset the position, rotation and scaling to the parent-object
        Flag.transform.ResetToParent(flagDummy);

        // Find the desired look at point
        GameObject manSpawnLocation = GenericFunctionsScript.FindChild(manSpawnBase, "ManSpawnLocation_Dummy");

        GameObject monsterSpawnLocation = GameObject.Find("MonsterSpawn" + missionData.monsterSpawn + "_Dummy");
        Vector3 monsterSpawnLocationPositionFlat = monsterSpawnLocation.transform.position;
        // The target is lowered or raised to the spawn location's own height, so LookAt only turns
        // it horizontally.
        monsterSpawnLocationPositionFlat.y = manSpawnLocation.transform.position.y;
        manSpawnLocation.transform.LookAt(monsterSpawnLocationPositionFlat);

        return manSpawnLocation;
    }

    /// <summary>
    /// Without a base, a null location goes to GetExistingSpawnData. Characters are named
    /// "Player"+n and are user-controlled.
    /// </summary>
    private static void SetupMan(int aPlayer, bool aBase)
	{
		GameObject localManSpawnLocation = null;

		if (aBase)
		{
			localManSpawnLocation = SetupManBase(aPlayer);
		}

		SpawnData localManSpawnData = SpawnerManager.GetExistingSpawnData(null, localManSpawnLocation);

		CharacterManager.AddCharacter("Player" + aPlayer, CharacterManager.Controller.User, localManSpawnData);
	}

    /// <summary>
    /// Returns without a monster when playing Man with buildAI off. Otherwise a Man player gets the
    /// mission's monster (also stored in monsterAI), and "None" defaults to "Browser".
    /// </summary>
    private static void SetupMonster(int aPlayer, CharacterManager.Controller aController)
    {
        if (!GameData.buildAI && GameData.manOrMonster == "Man")
        {
            return;
        }
		string monsterToUse = string.Empty;
		if (GameData.manOrMonster == "Man")
		{
			monsterToUse = GameData.monsterAI = missionData.manMission.monster;
		}
		else if (GameData.monsterUser == "None")
		{
			monsterToUse = GameData.monsterUser = "Browser";
		}
		else
		{
            monsterToUse = GameData.monsterUser;
		}
		
		// The split-screen queue holds localized names. Each key's Localization "Name" string is
		// compared to map the name back to a key; with no match the localized text itself is used.
		if (missionData.type == MissionData.Types.LocalMultiplayer)
		{
            if (GameData.splitScreenMonsters.Count == 0)
            {
                GameData.splitScreenMonsters = ProfileManager.settingsData.splitscreenSettings.GetSplitScreenMonsters();
            }
			ProfileManager.settingsData.splitscreenSettings.splitScreenMonster = GameData.splitScreenMonsters[0];

            string temp = ProfileManager.settingsData.splitscreenSettings.splitScreenMonster;

			GameData.splitScreenMonsters.RemoveAt(0);

			string nextMonsterLocalized = string.Empty;
			foreach (string monsterKey in Data.Shared["Monster"].d.Keys)
			{
				nextMonsterLocalized = Localization.Get(monsterKey + "Name");
				if (nextMonsterLocalized == temp)
				{
					temp = monsterKey;
					break;
				}
			}

			monsterToUse = temp;
        }

        // Player 1 uses the mission's spawn index and player n above 1 uses "MonsterSpawn"+n.
        // Callers that pass missionData.monsterSpawn end up at that index either way.
        int monsterSpawnPosition = missionData.monsterSpawn;
        if (aPlayer > 1)
        {
            monsterSpawnPosition = aPlayer;
        }

        GameObject monsterSpawnLocation = GameObject.Find("MonsterSpawn" + monsterSpawnPosition + "_Dummy");
        
        RaycastHit hit;
		hit = new RaycastHit();
		// Moves the dummy itself onto the ground, with no length limit on the ray. It then faces
		// the origin and is turned 180 degrees to face away from it.
		Ray ray = new Ray(monsterSpawnLocation.transform.position + new Vector3(0, 100, 0), Vector3.down);
		if (Physics.Raycast(ray, out hit))
		{
			monsterSpawnLocation.transform.position = hit.point;
		}
		monsterSpawnLocation.transform.LookAt(Vector3.zero, Vector3.up);
		monsterSpawnLocation.transform.Rotate(0, 180, 0);
		
		SpawnData monsterSpawnData = SpawnerManager.GetExistingSpawnData(null, monsterSpawnLocation);

        // Input is enabled for the monster unless it is AI-controlled.
        CharacterManager.AddCharacter("Monster", monsterToUse, !(aController == CharacterManager.Controller.AI), aController, monsterSpawnData);
    }
	
	/// <summary>
	/// Places a side's coin only while the progress record says it hasn't been found. The
	/// spawn-specific dummy is tried first, then the generic one.
	/// </summary>
	private static void SetupHiddenCoins()
	{
		GameObject coinDummy;
		
		if(missionData.type == 0 && currentMissionProgress.manCoinFound == false)
		{
			coinDummy = GameObject.Find("ManCoin" + missionData.manSpawn + "_Dummy");
			if(coinDummy == null)
				coinDummy = GameObject.Find("ManCoin_Dummy");
			PickUpManager.AddPickUp("PickUpManCoin", coinDummy.transform.position);
		}
		if(missionData.type == MissionData.Types.Monster && currentMissionProgress.monsterCoinFound == false)
		{
			coinDummy = GameObject.Find("MonsterCoin" + missionData.monsterSpawn + "_Dummy");
			if(coinDummy == null)
				coinDummy = GameObject.Find("MonsterCoin_Dummy");
			PickUpManager.AddPickUp("PickUpMonsterCoin", coinDummy.transform.position);
		}
	}
		
	/// <summary>
	/// Each entry is "Container_UnitType". Every transform under the container is a candidate spot,
	/// and a share of them, set by difficulty, is picked at random. A repeated entry is logged as
	/// an error.
	/// </summary>
	private static void BuildAIUnits(MissionMonsterData aMonsterMission)
	{
	    Debug.Log("[MissionManager] BuildAIUnits().");

        float totalUnitsPercentageTemp = aMonsterMission.difficultyData.totalUnitsPercentage;
        Debug.Log("[MissionManager] BuildAIUnits() TotalUnitsPercentage was " + totalUnitsPercentageTemp.ToString("F4"));
		
		List<string> dummyListToProcess = new List<string>();
		
		foreach (string dummyName in aMonsterMission.unitsList)
		{			
			if (dummyListToProcess.Contains(dummyName))
			{
                Debug.LogError("[MissionManager] BuildAIUnits(). Duplicate dummy processing! Unit string was: " + dummyName);
			}

			var unitNameParts = dummyName.Split('_');
			
			// When the container isn't in the scene, the entry is skipped without being recorded.
			GameObject dummiesContainer = GameObject.Find(unitNameParts[0] + "_Dummy");
			if (dummiesContainer != null)
			{
				// GetComponentsInChildren includes the container and all descendants, so the
				// container is removed next.
				var dummies = dummiesContainer.GetComponentsInChildren<Transform>().ToList();
				
				//Remove the container from the dummylist
				dummies.Remove(dummiesContainer.transform);

                // #nullcheck
                if (dummies.Count == 0)
				{
					continue;
				}
				
				int countAll = dummies.Count;

				//Determine how many of this type to deploy
				float totalUnitsPercentage = aMonsterMission.difficultyData.totalUnitsPercentage;

                float unitsAmount = dummies.Count * Mathf.Max(0, totalUnitsPercentage);

                // Rounds half away from zero with a minimum of 1. For example, 7 dummies at 0.5
                // give 3.5, which becomes 4; 0.1 gives 0.7, which becomes 1; 0 also gives 1.
                unitsAmount = Mathf.Max(1, (int)System.Math.Round((decimal)unitsAmount, System.MidpointRounding.AwayFromZero));
				
				//Select the right amount of dummies randomly
				var selectedDummies = new List<Transform>();

				for (int i = 0; i < unitsAmount; i++)
				{
					var dummy = dummies[Random.Range(0, dummies.Count)];
					selectedDummies.Add(dummy);
					// Removing each pick makes the choice without repeats.
					dummies.Remove(dummy);
				}

                // #nullcheck
                if (selectedDummies.Count > 0)
                {
					foreach (var dummy in selectedDummies)
					{
                        UnitSpawnData unitSpawnData = new UnitSpawnData();
						unitSpawnData.referenceObject = dummy.gameObject;

						LayerMask layerMask = 24593;

						RaycastHit hit;
						Ray ray = new Ray(dummy.position + new Vector3(0, 100, 0), new Vector3(0, -1, 0));
						// The ray starts 100 units above the dummy and reaches up to 1000 units
						// against the given mask. On a hit the position is flattened to the hit
						// height; on a miss the dummy's position is used.
						bool raycast = Physics.Raycast(ray, out hit, 1000.0f, layerMask);
						unitSpawnData.position = raycast ? dummy.position.Flatten(hit.point.y) : dummy.position;

						// Jet fighters always keep the dummy's own position, whatever the raycast
						// found.
						if (unitNameParts[1] == "JetFighter")
						{
							unitSpawnData.position = dummy.position;
						}

						unitSpawnData.lookAtDirection = dummy.rotation.eulerAngles;

						UnitManager.AddUnit(unitNameParts[1], unitSpawnData, null);
					}
                }
				
				//Make sure we don't deploy these dummies again
				dummyListToProcess.Add(dummyName);
			}
		}
	}
	
	
	/// <summary>
	/// In single player as Man with the monster built, the mission waits for the monster
	/// introduction and stays inactive until ContinueMission. Every other case activates it
	/// immediately, and test mode spawns an AI monster first.
	/// </summary>
	public static void StartMission()
	{
		EnableInput();
		
		if(GameData.manOrMonster == "Man" 
           && GameData.buildAI 
           && !GameData.localMultiplayer 
           && !TestManager.testMode)
		{
			monsterIntroduction = missionHolder.AddComponent<MonsterIntroduction>();
			monsterIntroduction.Initialize();
		}
		else
		{
			if(TestManager.testMode)
			{
				GameData.monsterAI = "None";
				SetupMonster(missionData.monsterSpawn, CharacterManager.Controller.AI);
				CharacterManager.AllowInputMonster(true);
				CharacterManager.EnableMonster(true);
			}
			
			missionActive = true;
			UnitManager.SetUnitsActive(true);
		}
	}
	
	/// <summary>
	/// Locks input and characters and blocks pausing while the AI monster spawns and the camera
	/// shows its spawn point. When AI isn't active, play resumes right away.
	/// </summary>
	public static void IntroduceMonster()
	{
		DisableInput();
		DisablePlayer();
		Data.pausingAllowed = false;
		SetupMonster(missionData.monsterSpawn, CharacterManager.Controller.AI);
		
		Scripts.interfaceScript.gamePanel.SetActive(false);
		Scripts.interfaceScript.overlayPanel.SetActive(true);
		CameraManager.UpdateSettings("Introduction", GameObject.Find("MonsterSpawn" + missionData.monsterSpawn + "_Dummy"));
		
		if(!GameData.AIActive)
		{
			ContinueMission();
		}
		cinematicActive = true;
	}
	
	/// <summary>
	/// Undoes IntroduceMonster, toggles each man's camera, and starts the mission and its units.
	/// </summary>
	public static void ContinueMission()
	{
		EnableInput();
		EnablePlayer();
		Data.pausingAllowed = true;
		Scripts.interfaceScript.gamePanel.SetActive(true);
		Scripts.interfaceScript.overlayPanel.SetActive(false);
		
		foreach (Man man in CharacterManager.men)
		{
            man.ToggleCamera();
		}
		missionActive = true;
		UnitManager.SetUnitsActive(true);
		cinematicActive = false;
	}
	
	public static void UpdateBuildingsHealth(float aDamage, string aSender)
	{

		// Health is clamped at zero.
		missionData.missionScore.cityHealth = Mathf.Max(0.0f, missionData.missionScore.cityHealth - aDamage);
		missionData.missionScore.cityHealthAsPercentage = Mathf.Max(0.0f, missionData.missionScore.cityHealth/missionData.missionScore.maxCityHealth);
		
		if (float.IsNaN(aDamage))
		{
			Debug.LogError("[MissionManager] UpdateBuildingsHealth(). Incoming health was a NAN. How the hell is this possible. Sender was " + aSender);
			return;
		}
		
		missionData.missionScore.buildingsHealth = Mathf.Max(0.0f, missionData.missionScore.buildingsHealth - aDamage);
		missionData.missionScore.buildingsHealthAsPercentage = Mathf.Max(0.0f, missionData.missionScore.buildingsHealth/missionData.missionScore.maxBuildingsHealth);
		
		// Ends the mission once buildings are at or below 0.1%. For example, 9 left of 10000 is
		// 0.0009, which ends it.
		if(missionData.missionScore.buildingsHealthAsPercentage <= 0.001f)
		{
			if(missionData.type == 0)
			{
				EndMission ("DefeatMan");
			}
			else
			{
				EndMission ("VictoryMonster");
			}
		}
	}
	
	/// <summary>
	/// Unlike the buildings update, nothing is clamped here, so these totals can fall below zero.
	/// </summary>
	public static void UpdateMiscHealth(float aDamage) // Damage is positive
	{
		missionData.missionScore.cityHealth -= aDamage;
		missionData.missionScore.cityHealthAsPercentage = missionData.missionScore.cityHealth/missionData.missionScore.maxCityHealth;
		
		missionData.missionScore.miscHealth -= aDamage;
		missionData.missionScore.miscHealthAsPercentage = missionData.missionScore.miscHealth/missionData.missionScore.maxMiscHealth;
	}
	
	/// <summary>
	/// Value updates only lower the totals and never end the mission.
	/// </summary>
	public static void UpdateBuildingsValue(int aValue)
	{
		missionData.missionScore.cityValue -= aValue;
		missionData.missionScore.buildingsValue -= aValue;
	}
	
	public static void UpdateMiscValue(int aValue)
	{
		missionData.missionScore.cityValue -= aValue;
		missionData.missionScore.miscValue -= aValue;
	}
	
	/// <summary>
	/// Input switches cover character control and camera input. Enable and DisablePlayer switch the
	/// characters themselves.
	/// </summary>
	public static void EnableInput()
	{
		CharacterManager.AllowInputMen(true);
		CharacterManager.AllowInputMonster(true);
		CameraManager.AllowInputAll(true);
	}
	
	public static void DisableInput()
	{
		CharacterManager.AllowInputMen(false);
		CharacterManager.AllowInputMonster(false);
		CameraManager.AllowInputAll(false);
	}
	
	public static void EnablePlayer()
	{
		CharacterManager.EnableMen(true);
		CharacterManager.EnableMonster(true);
	}

	public static void DisablePlayer()
	{
		CharacterManager.EnableMen(false);
		CharacterManager.EnableMonster(false);
	}
	
	public static void AddScore(string aType, int aValue, CharacterData aCharacterData)
	{
		AddScore(aType, aValue, aCharacterData, true);
	}
	
	/// <summary>
	/// Ignored after missionDone. Man points go to the global and per-type score.
	/// </summary>
	public static void AddScore(string aType, int aValue, CharacterData aCharacterData, bool anUpdateInterface)
	{
		if (missionDone)
		{
			return;
		}
		
		if (aCharacterData.type == CharacterManager.Types.Man)
		{
			GameData.manScore += aValue;
			missionData.manScore = GameData.manScore;
			
			if (missionData.missionScore.manScoreData.ContainsKey(aType))
			{
				missionData.missionScore.manScoreData[aType] += aValue;
			}
			else
			{
				missionData.missionScore.manScoreData[aType] = aValue;
			}
		}
		
		if( aCharacterData.type == CharacterManager.Types.Monster)
		{
			// Any monster type containing "Cash" only adds to "MonsterBonus" and then zeroes
			// aValue. That leaves monsterScore unchanged and shows 0 on pickup.
			if (aType.Contains("Cash"))
			{
				if (missionData.missionScore.monsterScoreData.ContainsKey("MonsterBonus"))
				{
					missionData.missionScore.monsterScoreData["MonsterBonus"] += aValue;
				}
				else
				{
					missionData.missionScore.monsterScoreData["MonsterBonus"] = aValue;
				}
				aValue = 0;
			}
			else
			{
				// Civilians always count 10 for the monster, so "Civilian" with 3 adds 10 to
				// monsterScore and to its entry.
				if(aType == "Civilian")
					aValue = 10;
					
				GameData.monsterScore += aValue;
				missionData.monsterScore = GameData.monsterScore;
				
				if (missionData.missionScore.monsterScoreData.ContainsKey(aType))
				{
					missionData.missionScore.monsterScoreData[aType] += aValue;
				}
				else
				{
					missionData.missionScore.monsterScoreData[aType] = aValue;
				}
			}
		}
		
		if(anUpdateInterface)
		{
			aCharacterData.viewPortPanel.PickUp(aType, aValue);
		}
	}
	
	/// <summary>
	/// New dictionaries copy the current inventories, so later changes in GameData leave the
	/// snapshot as it is. Split-screen skips this.
	/// </summary>
	public static void StoreInventories()
	{
		if (missionData.type == MissionData.Types.LocalMultiplayer)
        {
		    Debug.Log("[MissionManager] StoreInventories(). Inventories will NOT be STORED since this is a localMultiplayer game.");
			return;
        }

		missionData.storedManInventory = new Dictionary<string, int>(GameData.manInventory);
		missionData.storedMonsterInventory = new Dictionary<string, int>(GameData.monsterInventory);
	    Debug.Log("[MissionManager] StoreInventories(). Inventories stored!");
	}
				
	/// <summary>
	/// Restores only the side matching the mission type, and copies again so the snapshot stays
	/// reusable.
	/// </summary>
	public static void RefundInventory()
	{
		if (missionData.type == MissionData.Types.LocalMultiplayer)
        {
		    Debug.Log("[MissionManager] RefundInventory(). Inventories will NOT be REFUNDED since this is a localMultiplayer game.");
			return;
        }

		if (missionData.type == MissionData.Types.Man)
		{
		    Debug.Log("[MissionManager] RefundInventory(). Man inventory refunded.");
			GameData.manInventory = new Dictionary<string, int>(missionData.storedManInventory);
		}
		else
		{
		    Debug.Log("[MissionManager] RefundInventory(). Monster inventory refunded.");
			GameData.monsterInventory = new Dictionary<string, int>(missionData.storedMonsterInventory);
		}
	}
	
	public static void RefundActiveUnits()
	{
		if (missionData.type == MissionData.Types.LocalMultiplayer)
        {
		    Debug.Log("[MissionManager] RefundActiveUnits(). Active units will NOT be REFUNDED since this is a localMultiplayer game.");
			return;
        }

	    Debug.Log("[MissionManager] RefundActiveUnits().");
		// Iterates over a copy of the unit list.
		var refundList = new List<GameObject>(UnitManager.units);

		foreach (GameObject unitGameObject in refundList)
		{
			if(unitGameObject == null)
			{
			    Debug.Log("[MissionManager] RefundActiveUnits(). <color=red>We're trying to refund a non-existing unit. This should not be possible as this means a unit was destroyed/deleted without its Destroy() function called.</color>");
				continue;
			}
			var unit = unitGameObject.GetComponent<Unit>();
			// Adds one back per live unit under its prefab name. The key must already be in
			// manInventory, or the increment throws.
			GameData.manInventory[unit.unitData.prefab]++;
		    Debug.Log("[MissionManager] RefundActiveUnits(). " + unit.unitData.prefab + " refunded.");
		}
	}
	
	public static void Reset()
	{

	}
	
	/// <summary>
	/// Destroys the introduction and the characters, then resets the listed managers.
	/// </summary>
	public static void FullReset()
	{
		if (monsterIntroduction)
		{
			monsterIntroduction.Destroy();
		}
		
		CharacterManager.DestroyCharacters();
		CameraManager.Reset();
		UnitManager.Reset();
		ProjectileManager.Reset();
		MinionManager.Reset();
		CivilianManager.Reset();
		CrateManager.Reset();
		LightManager.Reset();
		ImpactManager.Reset();
		PickUpManager.Reset();
		PoolManager.Reset();
	}
	
	/// <summary>
	/// Keeps only unlocked keys. Counts aren't checked, so a zero-count unit is still listed.
	/// </summary>
	public static List<string> BuildManInventory(Dictionary<string, int> anInventory)
	{
		var resultInventory = new List<string>();
		
		foreach (var dummy in anInventory.Keys)
		{
			if (GameData.unlockedUnits.IndexOf(dummy) != -1)
			{
                resultInventory.Add(dummy);
			}
		}

		return resultInventory;
	}

	public static List<string> BuildMonsterInventoryForMan(Dictionary<string, int> anInventory)
	{
	    // Uses the first monster, so at least one monster must exist.
	    return BuildMonsterInventoryForMan(CharacterManager.monsters[0].monsterData, anInventory);
	}
	
	/// <summary>
	/// Unlocked attacks are kept, except skeleton-specific ones on another skeleton. For example,
	/// an unlocked SlamAttack is dropped for a Zilla skeleton.
	/// </summary>
	public static List<string> BuildMonsterInventoryForMan(MonsterData aMonsterData, Dictionary<string, int> anInventory)
	{
		var resultInventory = new List<string>();
		
		foreach (var dummy in anInventory.Keys)
		{
			//Only add specials in the unlockedspecial attacks to show them to the player
			if (GameData.unlockedSpecialAttacks.IndexOf(dummy) == -1)
			{
				continue;
			}
			switch (dummy)
			{
				case "SpinAttack":
					if (aMonsterData.skeleton == MonsterInfo.Skeletons.Zilla.ToString())
					{
						resultInventory.Add(dummy);
					}
					break;
				case "SlamAttack":
					if (aMonsterData.skeleton == MonsterInfo.Skeletons.Kong.ToString())
					{
						resultInventory.Add(dummy);
					}
					break;
				case "DashAttack":
					if (aMonsterData.skeleton == MonsterInfo.Skeletons.Mutant.ToString())
					{
						resultInventory.Add(dummy);
					}
					break;
				default:
					resultInventory.Add(dummy);
					break;
			}
		}

		return resultInventory;
	}

	/// <summary>
	/// Reads every public field of the inventory by reflection, so every field must convert to int.
	/// A field is listed when its count is above 0 or exactly -1; 0 is left out.
	/// </summary>
	public static List<string> BuildMonsterInventoryForMonster(MonsterData aMonsterData, MonsterInventory aSpecialAttacks)
	{
		var resultInventory = new List<string>();
		var fields = aSpecialAttacks.GetType().GetFields();
		
		int count = 0;
		foreach (var field in fields)
		{
			count = System.Convert.ToInt32(field.GetValue(aSpecialAttacks));
			if (count > 0 || count == -1)
			{
				resultInventory.Add(field.Name);
			}
		}
		
		return resultInventory;
	}

	/// <summary>
	/// The end-game cutscene is allowed unless playing split-screen.
	/// </summary>
	public static void EndMission(string aResult)
	{
        var anEndGame = !GameData.localMultiplayer;
        EndMission(aResult, anEndGame);
	}

	/// <summary>
	/// Stops units, minions, crates and the warning sound, then picks the cutscene or the results.
	/// The cutscene needs a victory for the side played, no test mode, and for Man at least one
	/// monster.
	/// </summary>
	public static void EndMission(string aResult, bool anEndGame)
	{
		Debug.LogWarning("[MissionManager] EndMission in mission: " + GameData.mission.ToString() + "Result was: " + aResult);
		missionResult = aResult;

		if (missionDone)
		{
			Debug.LogWarning("[MissionManager] EndMission: " + missionResult + ", but it was already called. FIX IT?!");
			return;
		}

		missionActive = false;
		UnitManager.SetUnitsActive(false);
		MinionManager.SetMinionsActive(false, true);
		CrateManager.DestroyCrateSpawner();

		var forceVictoryCutscene = anEndGame && !TestManager.testMode;

		Scripts.audioManager.StopSFX("CityHealthWarning");

		if (forceVictoryCutscene)
		{
			if ((missionData.type == MissionData.Types.Man && missionResult != "VictoryMan") || CharacterManager.monsters.Count == 0)
			{
				forceVictoryCutscene = false;
			}
			else if (missionData.type == MissionData.Types.Monster && missionResult != "VictoryMonster")
			{
				forceVictoryCutscene = false;
			}
		}

		// The cutscene branch leaves missionDone false, so a later EndMission call isn't rejected
		// and can reach the results branch.
		if (forceVictoryCutscene)
		{
			switch (missionData.type)
			{
				case MissionData.Types.Man:
					endGameActive = true;
					CharacterManager.men[0].ActivateEndGame();
					break;
				case MissionData.Types.Monster:
					endGameActive = true;
					CharacterManager.monsters[0].ActivateEndGame();
					break;
			}
		}
		else
		{
			// Marks the mission done and freezes pickups, input, characters and pausing.
			missionDone = true;
			endGameActive = false;
			PickUpManager.SetPickupsActive(false);
			DisableInput();
			CharacterManager.ResetCharacters();
			Data.pausingAllowed = false;
			
			if(TestManager.testMode)
			{	
				// Test mode moves on to the next mission and wraps from 30 to 1.
				GameData.mission++;
				if(GameData.mission > 30)
					GameData.mission = 1;
				
				Time.timeScale = 1;
				TestManager.LogResults(aResult, missionData);
				Scripts.interfaceScript.StartGenerator();
			}
			else
			{
                // Man missions return still-active units to the inventory before the results.
                if (missionData.type == MissionData.Types.Man)
                {
                    RefundActiveUnits();
                }

				// Victories record progress, save and show results. Unknown results only log a
				// warning and show no screen.
				switch (missionResult)
				{
					case "VictoryMan":
					case "VictoryMonster":
						ProcessMissionResults();
						ProfileManager.SaveUserProfile();
						Scripts.interfaceScript.StartResults();
						break;
					// A split-screen match ends in the results whoever lost: they count the
					// match for the other side and offer the next one.
					case "DefeatMan":
						if (GameData.localMultiplayer) Scripts.interfaceScript.StartResults();
						else Scripts.interfaceScript.StartGameOver();
						break;
					case "DeathMan":
					case "DeathMonster":
						if (GameData.localMultiplayer) Scripts.interfaceScript.StartResults();
						else Scripts.interfaceScript.StartGameOver();
						break;
					default:
						Debug.LogWarning("[MissionManager] EndMission result not found! " + aResult);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Completed is always recorded. TotalScore runs before the checks and before totalScore is
	/// read. Each UpdateMissionProgress call saves the profile, then money and unlocks are given.
	/// </summary>
	public static void ProcessMissionResults()
	{
		UpdateMissionProgress ("Completed", true);
		
		Scripts.interfaceScript.TotalScore();
		if (Scripts.interfaceScript.CheckPerfectScore()) {
			UpdateMissionProgress ("PerfectScore", true);
		}
		
		if (Scripts.interfaceScript.CheckHighscore()) {
			UpdateMissionProgress ("Highscore", Scripts.interfaceScript.totalScore);
		}
		
		if (Scripts.interfaceScript.CheckBestTime()) {
			UpdateMissionProgress ("BestTime", missionData.time);
		}
		
		if (Scripts.interfaceScript.CheckTimeBeaten()) {
			UpdateMissionProgress ("TimeBeaten", "true");
		}

        GiveMoney();
        GiveMissionUnlocks();
	}

    /// <summary>
    /// Adds the TotalScore result to the money of the side played and refreshes that medal.
    /// </summary>
    public static void GiveMoney()
    {
        if (GameData.manOrMonster == "Man")
        {
            GameData.manMoney += Scripts.interfaceScript.TotalScore();
            Scripts.interfaceScript.UpdateMedals("ManMoney");
        }
        else
        {
            GameData.monsterMoney += Scripts.interfaceScript.TotalScore();
            Scripts.interfaceScript.UpdateMedals("MonsterMoney");
        }
    }

    /// <summary>
    /// Skipped when there is no mission or in split-screen. Reloading replaces the static
    /// missionData, including its score, with a freshly parsed copy.
    /// </summary>
    public static void GiveMissionUnlocks()
    {
        if (missionData == null)
        {
            return;
        }
        
        if (missionData.type == MissionData.Types.LocalMultiplayer)
        {
            return;
        }

        Debug.Log("[MissionManager] GiveMissionUnlocks called for mission: " + GameData.mission.ToString());
        missionData = GetMissionData(GameData.mission);

        if (GameData.manOrMonster == "Man")
        {
            for (int i = 0; i < missionData.manMission.unlocks.Count; i++)
            {
                UnlockManager.Unlock(missionData.manMission.unlocks[i]);
            }
        }
        else
        {
            for (int i = 0; i < missionData.monsterMission.unlocks.Count; i++)
            {
                UnlockManager.Unlock(missionData.monsterMission.unlocks[i]);
            }
        }
    }
}
