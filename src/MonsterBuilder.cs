/*
 * Builds and edits monster rigs from shared data tables and keeps the list of per-profile monster
 * data. BuildMonster, BuildMonsterPart and UpdateMonsterSkin run Initialize on first use, which
 * binds the profile's monster list, or a freshly generated default list, and attaches it to a
 * persistent holder object. BuildMonster picks custom or default data, loads the skeleton prefab
 * and fills each body part through BuildMonsterPart, which swaps child meshes and applies a
 * set/skin material; UpdateMonsterSkin retextures those materials. After parts or skin are saved,
 * the data is re-evaluated so its upgrade data matches. GenerateMonsterName assembles random names
 * from localized word pools.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MonsterBuilder{
	
	private static GameObject monsterHolder = null;
	private static MonsterVisualizer monsterVisualizer;
	
	private static bool initialized = false;
	
	public static List<MonsterData> monsterData;
	
	private static List<string> namePrefixes;
	private static List<string> nameBases;
	private static List<string> nameSuffixes;
	private static List<string> nameSpecials;
	
	public const float scaleSizePerStep = 0.25f;
	public const float speedSizePerStep = 5f;
	
	public static void Initialize()
	{
		Debug.Log("[MonsterBuilder] Initialize called.");
		
		GameObject holder = GameObject.Find ("_Monster");
		if(holder == null)
			holder = new GameObject("_Monster");
		// Keeps the holder, and with it the visualizer that references the monster list, alive
		// across scene loads.
		Object.DontDestroyOnLoad(holder);
		
		monsterVisualizer = holder.AddComponent<MonsterVisualizer>();
		
		// Shares the profile's list object rather than copying it, so replacements and additions
		// made here, for example by RestoreCustomDataToDefaultData, change the profile's list
		// directly.
		monsterData = ProfileManager.profileVisualizer.profileData.monsterData;
		
		if(monsterData == null || monsterData.Count == 0)
			monsterData = CreateDefaultMonsterData();
		
		monsterVisualizer.monsterData = monsterData;
		
		initialized = true;
	}
	
	/// <summary>
	/// Custom data is the profile entry with this name; default data is rebuilt from the shared
	/// tables on every call and is not stored in monsterData.
	/// </summary>
	public static MonsterBuildData BuildMonster(string aMonsterName, bool aCustom)
	{
		if(!initialized)
			Initialize();
		
		MonsterData data;
		if(aCustom)
			data = GetCustomMonsterData(aMonsterName);
		else
			data = GetDefaultMonsterData(aMonsterName);
		
		EvaluateMonster(data);
		
		// The skeleton always comes from set 0 of its prefab; each part is then replaced with the
		// set recorded in typeData.
		GameObject gameObject = Loader.LoadGameObject("Monster/" + data.skeleton + "0_Prefab");
		
		string[] bodyParts = new string[] {"head", "body", "tail", "leftLeg", "rightLeg", "leftArm", "rightArm"};
		foreach(string part in bodyParts)
		{
			// Reads the int field on typeData whose name matches the part string exactly, e.g.
			// "leftLeg". aSave is false because the value already came from typeData, so nothing
			// is written back or re-evaluated per part.
			BuildMonsterPart(data, gameObject, part, (int)data.typeData.GetType().GetField(part).GetValue(data.typeData), false);
		}
		
		return new MonsterBuildData() {gameObject = gameObject, data = data};
	}
	
	//BuildMonsterPart overload (with save)
	public static bool BuildMonsterPart(MonsterData aMonsterData, GameObject aMonsterObject, string aPart, int aSet)
	{
		return BuildMonsterPart(aMonsterData, aMonsterObject, aPart, aSet, true);
	}
	
	//Replaces MonsterObject child with set 'aPart' with the new set
	//Returns true if we have never built this part before
	public static bool BuildMonsterPart(MonsterData aMonsterData, GameObject aMonsterObject, string aPart, int aSet, bool aSave)
	{	
		if(!initialized)
			Initialize();
		
		Dictionary<string, DicEntry> bodyPartsData = Data.Shared["MonsterBodyParts"].d;
		
		// The monster name is the object name's text before the first underscore with its last
		// character removed, e.g. "Crocodile0_Prefab" gives "Crocodile0" and then "Crocodile".
		// Only a single-digit set number is stripped.
		string monsterName = aMonsterObject.name.Split('_')[0];
		monsterName = monsterName.Substring(0, monsterName.Length -1);	//Crocodile
		MonsterTypeData typeData = aMonsterData.typeData;
		
		bool firstTimeBuilt = true;
		
		// Parts with the same set and skin share one material. The name, e.g. skeleton +
		// "2Skin1_Material" for set 2 and skin 1, is looked up among the rig's existing materials
		// first. Only when it is absent is a base material loaded, renamed and given the matching
		// texture.
		string materialName = aMonsterData.skeleton + aSet + "Skin" + typeData.skin + "_Material";
		Material material = GenericFunctionsScript.FindMaterialInChildren(aMonsterObject, materialName);
		if(material == null)
		{
			material = Loader.LoadMaterial("Monster/MonsterBase_Material", true); 
			material.name = aMonsterData.skeleton + aSet + "Skin" + typeData.skin + "_Material";
			material.mainTexture = Loader.LoadTexture("Monster/" + aMonsterData.skeleton + aSet + "Skin" + typeData.skin + "_Texture");
		}
		
		// Capitalizes the first character, e.g. "leftLeg" becomes "LeftLeg" and the table key
		// becomes "CrocodileLeftLeg"; aPart must not be empty.
		string partUpper = aPart[0].ToString().ToUpper() + aPart.Substring(1, aPart.Length-1);
		
		foreach(DicEntry spawn in bodyPartsData[monsterName + partUpper].l)
		{
			// Each spawn name is a child inside the set's prefab, and its second underscore
			// segment names the mount point on the rig.
			string[] nameSplit = spawn.s.Split('_');
			
			GameObject newPart = Loader.LoadChildObject("Monster/" + monsterName + aSet + "_Prefab", spawn.s + aSet);
			// When the set's prefab lacks this child, the previously mounted part is left in
			// place.
			if(newPart == null)
				continue;
			
			newPart.GetComponent<MeshRenderer>().sharedMaterial = material;
			
			GameObject parent = GenericFunctionsScript.FindChild(aMonsterObject, monsterName + nameSplit[1]);
			
			if(parent.transform.childCount > 0) //If child already build: delete it
			{	
				// Only the first existing child whose name contains the spawn name is removed. Its
				// set is the first character of the third underscore segment, e.g. a segment
				// "3abc" parses as 3, and a match with the requested set marks this as a rebuild.
				Component[] monsterBodyParts = parent.GetComponentsInChildren<Transform>();
				foreach(Transform child in monsterBodyParts)
				{
					if(child.gameObject.name.IndexOf(spawn.s) != -1)
					{
						string[] splitName = child.gameObject.name.Split('_');
						string setNumber = splitName[2];
						setNumber = setNumber.Substring(0, 1);
						int set = int.Parse(setNumber);
						
						if(set == aSet)  //already built this part with this set
							firstTimeBuilt = false;
						
						// Object.Destroy is deferred to the end of the frame, so the old and new
						// parts coexist under the parent until then.
						Object.Destroy(child.gameObject);
						break;
					}
				}
			}
			
			newPart.transform.ResetToParent(parent);

			// The tag must exist in the project's tag list, e.g. "LeftLeg".
			newPart.tag = partUpper;
		}
		if(aSave)
		{
			// Writes the set into the typeData field named exactly aPart, then recomputes upgrade
			// data from the new parts.
			aMonsterData.typeData.GetType().GetField(aPart).SetValue(aMonsterData.typeData, aSet);
			EvaluateMonster(aMonsterData);
		}
		// False only when a removed child had the same set; true also when nothing was mounted
		// there before.
		return firstTimeBuilt;
	}
	
	public static void UpdateMonsterSkin(MonsterData aMonsterData, GameObject aMonsterObject, int aSkin)
	{
		if(!initialized)
			Initialize();
		
		// Inactive children are excluded here, and disabled renderers are skipped below.
		MeshRenderer[] renderers = aMonsterObject.GetComponentsInChildren<MeshRenderer>(false);
		
		Material material;
		string monsterName = string.Empty;
		string materialUpperName = string.Empty;
		string materialName = string.Empty;
		string skeleton = aMonsterData.skeleton;
		string set = string.Empty;
		
		Dictionary<string, Material> materials = new Dictionary<string, Material>();
		
		foreach(MeshRenderer mesh in renderers)
		{
			if(mesh.enabled == false)
				continue;
			
			material = mesh.sharedMaterial;
			monsterName = material.name;
			// For example, with skeleton "Croc", material "Croc2Skin1_Material" and aSkin 3, the
			// prefix "Croc2Skin1" yields set "2" and the target "Croc2Skin3_Material". Dropping
			// one character assumes a single-digit skin.
			materialUpperName = monsterName.Split ('_')[0];
			
			//Finds set from material
			set = materialUpperName.Substring(skeleton.Length, 1);
			materialName = materialUpperName.Substring(0, materialUpperName.Length - 1) + aSkin.ToString() + "_Material";
			
			if(materialName == monsterName) //does not need swapping
				continue;
			
			// A different material object that maps to the same target name is replaced by the one
			// already retextured in this call.
			if(materials.ContainsKey (materialName))
			{
				mesh.sharedMaterial = materials[materialName];
				continue;
			}

			// Changes the shared material in place, so every renderer using it shows the new skin.
			// Those renderers then match the target name and are skipped by the name check.
			material.mainTexture = Loader.LoadTexture ("Monster/" + skeleton + set + "Skin" + aSkin + "_Texture");
			material.name = materialName;
			
			materials[materialName] = material;
		}
		
		// Stores the skin in typeData by reflection and recomputes upgrade data.
		aMonsterData.typeData.GetType().GetField("skin").SetValue(aMonsterData.typeData, aSkin);
		EvaluateMonster(aMonsterData);
	}
	
	public static List<MonsterData> CreateDefaultMonsterData()
	{
		List<MonsterData> monsterDatas = new List<MonsterData>();
		MonsterData data;
		// Creates one entry per key of the shared "Monster" table, in dictionary enumeration
		// order.
		foreach(string monster in Data.Shared["Monster"].d.Keys)
		{
			data = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Monster"].d[monster].d, string.Empty, new MonsterData()) as MonsterData;
			data.name = monster;
			// The display name comes from the localization key monster + "Name", and nameData is
			// seeded from it.
			data.displayName = Localization.Get(monster + "Name");
			data.nameData = new MonsterNameData(data.displayName);
			data.typeData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MonsterType"].d[data.type].d, string.Empty, new MonsterTypeData()) as MonsterTypeData;
			EvaluateMonster(data);
			
			monsterDatas.Add(data);
		}
		
		return monsterDatas;
	}
	
	/// <summary>
	/// Linear search of the bound list where the first match wins and null is returned when none
	/// matches. Initialize must already have set monsterData.
	/// </summary>
	public static MonsterData GetCustomMonsterData(string aMonsterName)
	{
		foreach(MonsterData data in monsterData)
		{
			if(data.name == aMonsterName)
				return data;
		}
		
		return null;
	}
	
	//Restores Profile back to default
	public static void RestoreCustomDataToDefaultData(string aMonsterName)
	{
		// If the name is not found, index stays -1 and the default entry is appended.
		int amount = monsterData.Count;
		int index = -1;
		for(int i = 0; i < amount; i++)
		{
			MonsterData data = monsterData[i];
			if(data.name == aMonsterName)
			{
				index = i;
				break;
			}
		}
		
		// Rebuilds the entry exactly as GetDefaultMonsterData does, discarding the profile's edits
		// while keeping the entry's list position.
		MonsterData deafultData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Monster"].d[aMonsterName].d, string.Empty, new MonsterData()) as MonsterData;
		deafultData.name = aMonsterName;
		deafultData.displayName = Localization.Get(aMonsterName + "Name");
		deafultData.nameData = new MonsterNameData(deafultData.displayName);
		deafultData.typeData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MonsterType"].d[deafultData.type].d, string.Empty, new MonsterTypeData()) as MonsterTypeData;
		EvaluateMonster(deafultData);
		if(index < 0)
			monsterData.Add(deafultData);
		else
			monsterData[index] = deafultData;
	}
	
	public static MonsterData GetDefaultMonsterData(string aMonsterName)
	{
		MonsterData data;
		data = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Monster"].d[aMonsterName].d, string.Empty, new MonsterData()) as MonsterData;
		data.name = aMonsterName;
		data.displayName = Localization.Get(aMonsterName + "Name");
		data.nameData = new MonsterNameData(data.displayName);
		data.typeData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MonsterType"].d[data.type].d, string.Empty, new MonsterTypeData()) as MonsterTypeData;
		EvaluateMonster(data);
		
		return data;
	}
	
	//Evaluates monsterdata, fills out MonsterUpgradeData.
	//This data is then used to calculate speed, size and so on.
	public static MonsterUpgradeData EvaluateMonster(MonsterData aMonsterData)
	{	
		// Each call attaches a fresh object, so results never carry over from an earlier
		// evaluation.
		MonsterUpgradeData upgradeData = new MonsterUpgradeData();
		aMonsterData.upgradeData = upgradeData;
		
		upgradeData.Evaluate(aMonsterData);
		
		return upgradeData;
	}
	
	public static string GenerateMonsterName()
	{
		string newName = string.Empty;
		
		//Create prefix+ base+suffix
		nameSpecials = StringToList(Localization.Get ("NameSpecials" + Random.Range(1, 4)));
		string nameSpecial = nameSpecials[Random.Range (0, nameSpecials.Count)];
		
		nameBases = StringToList(Localization.Get ("NameBases" + Random.Range(1, 4)));
		string nameBase = nameBases[Random.Range (0, nameBases.Count)];
		
		namePrefixes = StringToList(Localization.Get ("NamePrefixes" + Random.Range(1, 4)));
		string namePrefix = namePrefixes[Random.Range (0, namePrefixes.Count)];
		
		nameSuffixes = StringToList(Localization.Get ("NameSuffixes" + Random.Range(1, 4)));
		string nameSuffix = nameSuffixes[Random.Range (0, nameSuffixes.Count)];
		
		// For example, case 3 yields "prefix base suffix" joined by single spaces.
		switch(Random.Range(0, 5))
		{
		case 0:
			newName = nameSpecial;
			break;
		case 1:
			newName = nameBase;
			break;
		case 2:
			newName = namePrefix + " " + nameBase;
			break;
		case 3:
			newName = namePrefix + " " + nameBase + " " + nameSuffix;
			break;
		case 4:
			newName = nameBase + " " + nameSuffix;
			break;
		}
		
		return newName;
	}
	
	private static List<string> StringToList(string aString)
	{
		List<string> list = new List<string>();
		// Splits only on the exact ", " separator, so "a, b,c" gives "a" and "b,c". Empty entries
		// are kept, and an empty string gives one empty name.
		string[] splitted = aString.Split(new string[1] {", "}, System.StringSplitOptions.None);
		foreach(string str in splitted)
		{
			list.Add(str);
		}
		return list;
	}
}
