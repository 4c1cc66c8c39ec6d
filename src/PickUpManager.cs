/*
 * Spawns, tracks and rewards collectible pickups through static state shared by every caller.
 * Initialize must run first. It finds or creates the "_PickUps" holder with its
 * PickUpHelperScript, creates fresh helper and spawn data (Versus spawn tables in local
 * multiplayer, Campaign otherwise) and gives both to the helper script. AddPickUp turns a type
 * name into a PickUpData, either by choosing from spawnData or by looking it up in Data.Shared. It
 * then loads the prefab, attaches a PickUp component, parents the object under the holder and
 * records it. PickUpReward applies a collected pickup's effect by switching on its name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickUpManager : MonoBehaviour {
	/// <summary>
	/// Incremented once for each successful spawn and zeroed by Reset. This class never decrements
	/// it.
	/// </summary>
	public static int pickUpCounter = 0;	
	/// <summary>
	/// Every spawned pickup is added here. GetHealthInRange and SetPickupsActive call
	/// GetComponent&lt;PickUp&gt; on each entry, so every entry must carry that component.
	/// </summary>
	public static List<GameObject> pickUps = new List<GameObject>();
    
    public static GameObject pickupHolder;
    public static PickUpHelperScript helperScript;
    public static PickUpHelperData helperData;
    public static PickUpSpawnData spawnData;
	public static int pickupLayer = LayerMask.NameToLayer("PickUps");

    /// <summary>
    /// When true, the "RandomManPickup" and "RandomMonsterPickup" names go through the evaluated
    /// pickers that weigh character state. When false, they draw uniformly from the spawn tables.
    /// </summary>
    public static bool evaluatedPickUp = true;
    public static bool pickUpMagnetActive = false;
    public static float magnetActivateDistance = 10.0f;

    public static void Initialize () {
        // Init the helpers and data
        GameObject _pickupparent = GameObject.Find("_PickUps");

        // When the holder already exists, it must already carry a PickUpHelperScript, because
        // helperScript is dereferenced a few lines below.
        if (_pickupparent == null)
        {
            PickUpManager.pickupHolder = new GameObject("_PickUps");
            PickUpManager.helperScript = PickUpManager.pickupHolder.AddComponent<PickUpHelperScript>();
        }
        else
        {
            PickUpManager.pickupHolder = _pickupparent;
            PickUpManager.helperScript = pickupHolder.GetComponent<PickUpHelperScript>();
        }   
        
        // Helper data is replaced on every Initialize, so counts from a previous run are
        // discarded.
        PickUpManager.helperData = new PickUpHelperData();
        // The helper script receives the same instances this class keeps. Later changes to
        // helperData and spawnData are therefore visible to both.
        PickUpManager.helperScript.helperData = PickUpManager.helperData;

        // Init spawn data container
        PickUpManager.spawnData = new PickUpSpawnData();

        // Which spawn data to use.
        if (GameData.localMultiplayer)
            PickUpManager.spawnData.Initialize(global::PickUpSpawnData.SpawnTypes.Versus);
        else
            PickUpManager.spawnData.Initialize(global::PickUpSpawnData.SpawnTypes.Campaign);

        // Pass the reference to the helper.
        PickUpManager.helperScript.spawnData = PickUpManager.spawnData;

        // Activate / Deactivate the magnet pickup maually.
        PickUpManager.pickUpMagnetActive = false;
        PickUpManager.magnetActivateDistance = 10.0f;
	}

	/// <summary>
	/// Every AddPickUp overload forwards to the four-argument version, defaulting the target to
	/// null and aMultiple to false.
	/// </summary>
	public static GameObject AddPickUp (string aType, Vector3 aPosition) {
		return AddPickUp (aType, aPosition, null, false);
	}

	public static GameObject AddPickUp(string aType, Vector3 aPosition, bool aMultiple) {
		return AddPickUp (aType, aPosition, null, aMultiple);
	}

	public static GameObject AddPickUp (string aType, Vector3 aPosition, GameObject aTarget) {
		return AddPickUp (aType, aPosition, aTarget, false);
	}

	/// <summary>
	/// "None" spawns nothing. The two Random names pick an entry from spawnData and pass on a new
	/// PickUpData filled by Clone, not the table entry itself. Any other name is read from
	/// Data.Shared["PickUps"], with both type and pickUp set to that name.
	/// </summary>
	public static GameObject AddPickUp(string aType, Vector3 aPosition, GameObject aTarget, bool aMultiple) {
		PickUpData _data = null;
		PickUpData _data1 = null;

		if (aType == "None") {
			return null;
		}

		if (aType == "RandomManPickup") {
			_data1 = (!PickUpManager.evaluatedPickUp ? PickUpManager.GetRandomManPickup() : PickUpManager.GetEvaluatedManPickup(aTarget, aPosition));
			if (_data1 != null) {
				_data = new PickUpData();
				_data.Clone(_data1);
			}
		}
       
        else if (aType == "RandomMonsterPickup") {
			_data1 = (!PickUpManager.evaluatedPickUp ? PickUpManager.GetRandomMonsterPickup() : PickUpManager.GetEvaluatedMonsterPickup(aTarget));
			if (_data1 != null) {
				_data = new PickUpData();
				_data.Clone(_data1);
			}
		}

        else {
			_data = (PickUpData)GenericFunctionsScript.ParseDictionaryToClass( Data.Shared["PickUps"].d[ aType ].d,aType,new PickUpData());				
			_data.type = aType;
			// Setting type and pickUp to the same name is what lets PickUpReward strip the prefix
			// from the type.
			_data.pickUp = aType;
		}

		// Reached when an evaluated pick returns null, for example when no monster roll succeeds.
		// In that case nothing is spawned or counted.
		if (_data == null) {
			return null;
		}

        // The path is built from the prefab field: a prefab "Coin" loads "PickUps/Coin_Prefab".
        GameObject _pickUpItem = Loader.LoadGameObject("PickUps/" + _data.prefab + "_Prefab");

        // A failed load returns before any list, counter or helper data is touched.
        if (_pickUpItem == null) {
			return null;
		}

        // Spawn man directly at 100%
        float _percentageModifier = _data.target == TargetManager.Targets.Man ? 1.0f : 2.0f;

        // PickUp.Initialize receives the modifier 1.0 for Man-targeted pickups and 2.0 for every
        // other target.
        _pickUpItem.AddComponent<PickUp>().Initialize(_data, aPosition, aMultiple, _percentageModifier);

        // Parenting relies on pickupHolder, which only Initialize sets.
        _pickUpItem.transform.parent = pickupHolder.transform;
		pickUps.Add(_pickUpItem);

        // Registration uses the resolved type, so a "RandomManPickup" request is recorded under
        // the type of the entry that was actually chosen.
        PickUpManager.helperData.Add(_data.type);

        pickUpCounter += 1;
        return _pickUpItem;
	}

	public static void AddPickUps (Vector3 aPosition, List<string> aPickups) {
		AddPickUps (aPosition, aPickups, 1.0f);
	}

	/// <summary>
	/// An empty list does nothing. A list containing "Random" spawns exactly one pickup, chosen
	/// from the other names, at aPosition. Otherwise each name is spawned; when there are two or
	/// more, each lands at a random point within aRadius on the XZ plane.
	/// </summary>
	public static void AddPickUps(Vector3 aPosition, List<string> aPickups, float aRadius) {
		if (aPickups.Count == 0) {
			return;
		}
		if (aPickups.Contains ("Random")) {
			// The helper removes "Random" from the caller's own list, so the list must hold at
			// least one other name.
			AddPickUp (GetRandomPickupFromAListOfPickUps (aPickups), aPosition);
		} else {
			bool _multiple = false;

			if (aPickups.Count > 1) {
				_multiple = true;
			}

			foreach (string _pickup in aPickups) {
				if (_multiple) {
					// insideUnitCircle lies in the unit disk; its x and y become world x and z, so
					// height is unchanged. With radius 2, a pickup lands up to 2 units from
					// aPosition.
					Vector2 _random = Random.insideUnitCircle * aRadius;
					Vector3 _randomPosition = aPosition + new Vector3 (_random.x, 0.0f, _random.y);
					AddPickUp (_pickup, _randomPosition, true);
				} else {
					AddPickUp (_pickup, aPosition);
				}
			}
		}
	}

	public static string GetRandomPickupFromAListOfPickUps(List<string> aPickups) {
		aPickups.Remove ("Random");
		// The upper bound of Random.Range for ints is exclusive, so every index from 0 to Count-1
		// can be chosen.
		int _random = Random.Range (0, aPickups.Count);
		return aPickups[_random];
	}

    /// <summary>
    /// Categories are tried in a fixed order: health, armor, lives, max powers, weapons, random
    /// unit, cash. The first one that succeeds decides the result. An unknown target returns null.
    /// When the target is a monster, men[0] is evaluated instead, and the guaranteed health rules
    /// are skipped.
    /// </summary>
    public static PickUpData GetEvaluatedManPickup(GameObject aTarget, Vector3 aPosition)
    {
        // Test the current status of the man and add a fitting pickup.
        Man _man;
        Monster _monster = null;

        CharacterData _cData = CharacterManager.GetCharacter(aTarget);
        if (_cData == null)
            return null;

        bool isMonster = _cData.type == CharacterManager.Types.Monster;

        // Get the references.
        if (isMonster)
            _man = CharacterManager.men[0];
        else
            _man = _cData.man;

        if (isMonster)
            _monster = _cData.monster;
        else if (CharacterManager.monsters.Count > 0)
            _monster = CharacterManager.monsters[0];

        // PickUps
        bool _visible = GenericFunctionsScript.IsInView(_man.manData.camera.GetComponent<Camera>(), aPosition);
        // The pickup position is lifted to the man's height, so only horizontal distance counts.
        float _proximity = Vector3.Distance(_man.transform.position, aPosition.SetY(_man.transform.position.y));
        List<PickUpData> _listPickUps;
        PickUpData _spawnPickUp; // return value_spawnPickUp

        // Health
        if (spawnData.man.health)
        {
            // Determine all possible heart-Ups first
            int _amountHearts = (int)(_man.manData.health / 10.0f);
            // The heart count truncates health / 10: a health of 19 gives 1 heart, and 25 gives 2.
            Debug.Log("Amount of man hearts: " + _amountHearts);

            bool _health_inRange = PickUpManager.GetHealthInRange(_man.transform.position, _man.manData.camera.GetComponent<Camera>());

            // The guaranteed picks need the spot to be in the man's camera view, the target not to
            // be a monster, and no health pickup within 75 units. One heart gives the big heal.
            // Otherwise, a health share at or below two thirds, such as 0.6, gives the small heal.
            if (_amountHearts == 1 && _visible && !isMonster && !_health_inRange)
                return spawnData.man.GetPickUpByName("PickUpHealthBig");
            else if (_man.manData.healthAsPercentage <= 2.0f / 3.0f && _visible && !isMonster && !_health_inRange)
                return spawnData.man.GetPickUpByName("PickUpHealthSmall");
            else if (GenericFunctionsScript.RandomPercentage() <= spawnData.man.healthChance) {
                _listPickUps = spawnData.man.GetPickUpsByCategory("health");
                int _rand_hlth = UnityEngine.Random.Range(0, _listPickUps.Count);
                return _listPickUps[_rand_hlth];
            }
        }

        // Armor
        if (spawnData.man.armor && GenericFunctionsScript.RandomPercentage() <= spawnData.man.armorChance)
        {
            return spawnData.man.GetPickUpByName("PickUpArmor");
        }

        // Lives
        if (spawnData.man.lives && GenericFunctionsScript.RandomPercentage() <= spawnData.man.livesChance)
        {
            return spawnData.man.GetPickUpByName("PickUpOneUp");
        }

        // Max Powers
        if (spawnData.man.maxPowers && GenericFunctionsScript.RandomPercentage() <= spawnData.man.maxPowersChance)
        {
            List<string> _options = new List<string>();
           
            // Only upgrades not yet maxed are offered. When all three are maxed, the list stays
            // empty and evaluation moves on to weapons.
            if (!_man.manData.healthMax)
                _options.Add("PickUpManHealthMax");

            if (!_man.manData.weaponMax)
                _options.Add("PickUpManWeaponMax");

            if (!_man.manData.jetpackMax)
                _options.Add("PickUpManJetpackMax");

            if (_options.Count > 0)
            {
                int _rand = UnityEngine.Random.Range(0, _options.Count);
                return spawnData.man.GetPickUpByName(_options[_rand]);
            }
        }

        // Weapons | If we do not have a gun, we send one because we want it.
        if (spawnData.man.weapons && GenericFunctionsScript.RandomPercentage() <= spawnData.man.weaponsChance || _man.manInventory.currentItem == "None")
        {
            // && binds tighter than ||, so a man whose current item is "None" always gets a
            // weapon, even when weapons are disabled in spawn data.
            _listPickUps = spawnData.man.GetPickUpsByCategory("weapons");
            int _rand_weap = UnityEngine.Random.Range(0, _listPickUps.Count);
            return _listPickUps[_rand_weap];
        }

        // Random Unit Pickup
        if (spawnData.man.randomUnit && GenericFunctionsScript.RandomPercentage() <= spawnData.man.randomUnitChance)
        {
            _spawnPickUp = spawnData.man.GetPickUpByName("PickUpManRandomUnit");
            return _spawnPickUp;
        }

        // Cash Pickup
        if (spawnData.man.cash && GenericFunctionsScript.RandomPercentage() <= spawnData.man.cashChance)
        {
            _listPickUps = spawnData.man.GetPickUpsByCategory("cash");
            int _rand_cash = UnityEngine.Random.Range(0, _listPickUps.Count);
            return _listPickUps[_rand_cash];
        }

        // Multiplayer fallback.
        Debug.Log("<color=red> [PickUpManager] GetEvaluatedManPickup(). There was no 'randomly' choosen pickup - as a fallback we get a FULL random one from all available pickups IF campaing ELSE we return a weapon! </color>");
        // In local multiplayer, the fallback is limited to a weapon. Otherwise it draws from every
        // man pickup.
        if (GameData.localMultiplayer) {
            _listPickUps = spawnData.man.GetPickUpsByCategory("weapons");
            int _random = UnityEngine.Random.Range(0, _listPickUps.Count);
            return _listPickUps[_random];
        }

		return GetRandomManPickup();
	}

    public static PickUpData GetRandomManPickup()
    {
        // The man pickup table must not be empty, or indexing at 0 fails.
        int _random = UnityEngine.Random.Range(0, spawnData.man.pickUps.Count);
        return spawnData.man.pickUps[_random];
    }

    /// <summary>
    /// Returns true as soon as any tracked pickup in the "health" category lies within 75 units
    /// horizontally of aPosition.
    /// </summary>
    public static bool GetHealthInRange(Vector3 aPosition, Camera aCamera) {
		float _inRangeDistance = 75.0f;

        foreach (GameObject _targetGo in pickUps)
        {           
            PickUp _pup = _targetGo.GetComponent<PickUp> ();
         
            if (_pup.pickUpData.category == "health")
                if (Vector3.Distance(_targetGo.transform.position, aPosition.SetY(_targetGo.transform.position.y)) <= _inRangeDistance)
                    return true;
        }

		return false;
	}

    /// <summary>
    /// Returns null when no roll succeeds. With no known character, or a character without a
    /// monster, monsters[0] is used, so a monster must exist.
    /// </summary>
    public static PickUpData GetEvaluatedMonsterPickup(GameObject aTarget) {
        Man _man;
        Monster _monster = null;

        CharacterData _cData = CharacterManager.GetCharacter(aTarget);
        if (_cData != null && _cData.monster != null)
        {
            _monster = _cData.monster;
        }
        else
            _monster = CharacterManager.monsters[0];

        if (CharacterManager.men.Count > 0)
            _man = CharacterManager.men[0];

        // PickUps
        List<PickUpData> _listPickUps;
        PickUpData _spawnPickUp; // return value_spawnPickUp

        // Restore Health for Monster
        if (spawnData.monster.health && helperData.PickUpMonsterRestoreHealth == 0)
        {
            // Determine chances first
            float chance = GenericFunctionsScript.RandomPercentage();
            // This branch runs only while the helper's restore-health count is zero. The roll is
            // drawn first. A city at 0.65 or above with the monster at 0.35 or below spawns the
            // heal without using the roll: a city at 0.7 and a monster at 0.3 get it directly,
            // while a city at 0.5 depends on the roll.
            float _cityHealthPercentage = MissionManager.missionData.missionScore.cityHealthAsPercentage;
            
            // If the city is in good condition - give a higher chance that the monster gets a health pickup, if it is in bad condition, it more easy to die (for pickup spawn purposes)
            if (_cityHealthPercentage >= 0.65f && _monster.monsterData.healthAsPercentage <= 0.35f)
                return spawnData.monster.GetPickUpByName("PickUpMonsterRestoreHealth");
            else if (chance <= spawnData.monster.healthChance) // The normal pickup chance by percentage
                return spawnData.monster.GetPickUpByName("PickUpMonsterRestoreHealth");
        }
        
        // Random Attack
        if (spawnData.monster.randomAttack && GenericFunctionsScript.RandomPercentage() <= spawnData.monster.randomAttackChance && _monster.monsterInventory.currentItem != "None")
        {
            // A negative limit means unlimited, a positive limit is compared with the helper's
            // count, and zero never spawns. With a limit of 2 and a count of 2, this branch is
            // skipped. The monster must also hold an item other than "None".
            if (spawnData.monster.maxSimultaneouslyRandomAttack < 0)
            {
                _spawnPickUp = spawnData.monster.GetPickUpByName("PickUpMonsterRandomAttack");
                return _spawnPickUp;
            }
            else if (spawnData.monster.maxSimultaneouslyRandomAttack > 0 && helperData.PickUpMonsterRandomAttack < spawnData.monster.maxSimultaneouslyRandomAttack)
            {
                _spawnPickUp = spawnData.monster.GetPickUpByName("PickUpMonsterRandomAttack");
                return _spawnPickUp;
            }
        }

        // Cash pickups for the monster
        if (spawnData.monster.cash)
        {         
            // ::: Legendary :::
            if (GenericFunctionsScript.RandomPercentage() <= spawnData.monster.cashLegendaryChance) {
                // The tiers are rolled in order: legendary, then rare, then common, each with its
                // own draw. Common only happens when both earlier draws miss.
                _listPickUps = spawnData.monster.GetPickUpsByCategory("cashLegendary");
                int _rand_cash = UnityEngine.Random.Range(0, _listPickUps.Count);
                        
                Debug.Log("[PickupManager] Spawned a <color=yellow>LEGENDARY</color>  cash pickup for monster!");
                return _listPickUps[_rand_cash];
            }
            // ::: Rare :::
            if (GenericFunctionsScript.RandomPercentage() <= spawnData.monster.cashRareChance)
            {
                _listPickUps = spawnData.monster.GetPickUpsByCategory("cashRare");
                int _rand_cash = UnityEngine.Random.Range(0, _listPickUps.Count);

                Debug.Log("[PickupManager] Spawned a <color=blue>RARE</color>  cash pickup for monster!");
                return _listPickUps[_rand_cash];
            }
            // ::: Common :::
            if (GenericFunctionsScript.RandomPercentage() <= spawnData.monster.cashCommonChance)
            {
                _listPickUps = spawnData.monster.GetPickUpsByCategory("cashCommon");
                int _rand_cash = UnityEngine.Random.Range(0, _listPickUps.Count);

                Debug.Log("[PickupManager] Spawned a <color=red>COMMON</color> cash pickup for monster!");
                return _listPickUps[_rand_cash];
            }           
        }

        // A null result makes AddPickUp spawn nothing.
        return null;

	}

    public static PickUpData GetRandomMonsterPickup()
    {
        int _random = UnityEngine.Random.Range(0, spawnData.monster.pickUps.Count);
        return spawnData.monster.pickUps[_random];
    }
    
    public static void PickUpReward(PickUpData aPickupData, CharacterData aCharacterData) {

        string _type = aPickupData.type;
        // When type equals pickUp, which named lookups in AddPickUp guarantee, the first six
        // characters are dropped: "PickUpArmor" becomes "Armor". Otherwise the pickUp field is
        // used. The type must be at least six characters long.
        string _pickUp = (aPickupData.type == aPickupData.pickUp) ? _type.Substring(6, _type.Length - 6) : aPickupData.pickUp;
        int _value = aPickupData.value;

        List<string> _manItems = new List<string>();
        if (aCharacterData.man != null)
        {
            // In local multiplayer, the man's candidates are a copy of his unlocked items without
            // the splitscreen unit. Elsewhere, allowLockedUnits chooses between all items and
            // owned items. The copies keep Remove from altering the inventory.
            if (MissionManager.missionData.type == MissionData.Types.LocalMultiplayer) {
                _manItems = new List<string>(aCharacterData.man.manInventory.unlockedItems);
                _manItems.Remove(ProfileManager.settingsData.splitscreenSettings.splitScreenUnit);

            }
            else
                _manItems = spawnData.man.allowLockedUnits ? new List<string>(aCharacterData.man.manInventory.allItems) : new List<string>(aCharacterData.man.manInventory.items);
        }


		string _attack;

        List<string> _monsterItems = new List<string>();
		if (aCharacterData.monster != null) {
			// Monster candidates are all attack types when locked attacks are allowed, and only
			// owned items otherwise.
			_monsterItems = spawnData.monster.allowLockedAttacks ? new List<string> (aCharacterData.monster.monsterInventory.typeItems) : new List<string> (aCharacterData.monster.monsterInventory.items);
		}

		// The man cases use aCharacterData.man and the monster cases use aCharacterData.monster
		// without null checks, so the collecting character must match the pickup.
		switch (_pickUp) {
		
        // Shield
		case "Armor":
			aCharacterData.man.ActivatePowerUp ("Armor");
			aCharacterData.viewPortPanel.PickUp (_type, _value);	
			break;

		// Health
		case "HealthBig":
			aCharacterData.man.manData.health = aCharacterData.man.manData.maxHealth;
			// The float casts keep the ratio from truncating. After a full heal, the ratio is 1.0.
			aCharacterData.man.manData.healthAsPercentage = (float)aCharacterData.man.manData.health / (float)aCharacterData.man.manData.maxHealth;
			aCharacterData.viewPortPanel.PickUp (_type, _value);
			aCharacterData.viewPortPanel.ShowManHealth ();
			break;
        
        // Health
        case "HealthSmall":
            // The small heal adds GameData.manHealthPerUpgrade, capped at maximum: health 40, plus
            // 20, with a max of 50 gives 50.
            aCharacterData.man.manData.health = Mathf.Min(aCharacterData.man.manData.maxHealth, aCharacterData.man.manData.health + GameData.manHealthPerUpgrade);
            aCharacterData.man.manData.healthAsPercentage = (float)aCharacterData.man.manData.health / (float)aCharacterData.man.manData.maxHealth;
            aCharacterData.viewPortPanel.PickUp(_type, _value);
            aCharacterData.viewPortPanel.ShowManHealth();
            break;

		// Man Live
		case "OneUp":
			// Both the global life count and the character's own count go up by one.
			GameData.manLives += 1;
			aCharacterData.man.manData.lives += 1;
			aCharacterData.viewPortPanel.UpdateManLives ();
			aCharacterData.viewPortPanel.PickUp (_type, _value);
			break;

		// Man Random Unit
		case "ManRandomUnit":
            // A unit is drawn from _manItems, which must not be empty. MammothTank gives 3 units
            // and any other unit gives 5.
            _attack = _manItems[UnityEngine.Random.Range(0, _manItems.Count)];
            int _units = _attack == "MammothTank" ? 3 : 5;
			aCharacterData.man.manInventory.SetAmount (_attack, _units);
			// In local multiplayer, the item list is also updated, even when locked units are
			// disallowed.
			if (spawnData.man.allowLockedUnits || MissionManager.missionData.type == MissionData.Types.LocalMultiplayer)
				aCharacterData.man.manInventory.UpdateItems (_attack);
			aCharacterData.viewPortPanel.UpdateInventory (spawnData.man.allowLockedUnits);
			aCharacterData.viewPortPanel.PickUp ("Man_ItemUnknown_" + _attack, _units);
			break;

		// Man Weapon Max
		case "ManWeaponMax":
			// The weapon is forced to the maximum upgrade count and then re-checked so the change
			// takes effect.
			aCharacterData.man.manData.weaponUpgrades = GameData.manMaxWeaponUpgrades;
			aCharacterData.man.manData.weaponMax = true;
			aCharacterData.man.CheckWeapon();
			aCharacterData.viewPortPanel.UpdateManWeapon ();
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Jetpack Max
		case "ManJetpackMax":
			aCharacterData.man.manData.jetpackUpgrades = GameData.manMaxJetpackUpgrades;				
			aCharacterData.man.manData.jetpackMax = true;
			aCharacterData.man.SetFuel ();
			aCharacterData.viewPortPanel.UpdateManJetpackFuel ();
			aCharacterData.viewPortPanel.ShowManJetpack ();
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Health Max
		case "ManHealthMax":
			aCharacterData.man.manData.healthUpgrades = GameData.manMaxHealthUpgrades;
			aCharacterData.man.manData.healthMax = true;
			aCharacterData.man.SetHealth();
			aCharacterData.viewPortPanel.UpdateManHealth ();
			aCharacterData.viewPortPanel.UpdateHealthBars ();
			aCharacterData.viewPortPanel.ShowManHealth ();
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;

		// Man Weapon - Heavy Gun
		case "ManHeavyGun":
			aCharacterData.man.SetWeapon ("HeavyGun", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Weapon - Laser
		case "ManLaser":
			aCharacterData.man.SetWeapon ("Laser", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Weapon - Rocket Launcher
		case "ManRocketLauncher":
			aCharacterData.man.SetWeapon ("RocketLauncher", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;

		// Man Weapon - Lightning Gun
		case "ManLightningGun":
			aCharacterData.man.SetWeapon ("LightningGun", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Weapon - Shotgun
		case "ManShotgun":
			aCharacterData.man.SetWeapon ("Shotgun", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;
		
		// Man Weapon - Minigun
		case "ManMinigun":
			aCharacterData.man.SetWeapon ("Minigun", true);
			aCharacterData.viewPortPanel.PickUp (_type, 0);
			break;

        // CrateControl
        case "ParachuteFrenzy":
            // These cases start crate drops through CrateManager rather than changing the
            // character.
            CrateManager.crateSpawner.StartCrazyCrates();
            aCharacterData.viewPortPanel.PickUp(_type, 0);
            break;
        
        case "ParachuteGrid":
            CrateManager.crateSpawner.StartGridDrop();
            aCharacterData.viewPortPanel.PickUp(_type, 0);
            break;
        
		// Random Attack
		case "MonsterRandomAttack":
            // FireBall, ToxicBall and EnergyBall give 3 uses, and any other attack gives 1. The
            // candidate list must not be empty.
            _attack = _monsterItems[UnityEngine.Random.Range(0, _monsterItems.Count)];
			int _attacks = (_attack == "FireBall" || _attack == "ToxicBall" || _attack == "EnergyBall") ? 3 : 1;
			aCharacterData.monster.monsterInventory.SetAmount (_attack, _attacks);
			if (spawnData.monster.allowLockedAttacks)
				aCharacterData.monster.monsterInventory.UpdateItems (_attack);
			aCharacterData.viewPortPanel.UpdateInventory (spawnData.monster.allowLockedAttacks);
			aCharacterData.viewPortPanel.PickUp ("Monster_ItemUnknown_" + _attack, _attacks);
			break;

		// Monster Restore Health
		case "MonsterRestoreHealth":
			// The percentage is set to 1.0 directly, matching the full heal.
			aCharacterData.monster.monsterData.health = aCharacterData.monster.monsterData.maxHealth;
			aCharacterData.monster.monsterData.healthAsPercentage = 1.0f;
			aCharacterData.viewPortPanel.UpdateHealthBars ();
			aCharacterData.viewPortPanel.ShowMonsterHealth ();
			aCharacterData.viewPortPanel.PickUp (_type);
			break;

		// Cash Value
		case "MonsterCoin":
		// Coins only notify the viewport panel; no score is added here.
		case "ManCoin":
			aCharacterData.viewPortPanel.PickUp (_type, _value);
			break;

		case "Coin":
		case "ManCashBig":
		case "ManCashMedium":
		case "ManCashSmall":
			// Score is added only when the mission enables man scoring.
			if (MissionManager.missionData.manScoreEnabled == true) {
				MissionManager.AddScore (_type, _value, aCharacterData);
			}
			break;

		case "MonsterSilver":
		case "MonsterGold":
		case "MonsterSapphire":
		case "MonsterTopaz":
		case "MonsterOpal":
		case "MonsterAmber":
		case "MonsterEmerald":
		case "MonsterDiamond":
		case "MonsterRupee":
		case "MonsterPearl":
		case "MonsterCrystal":
		case "MonsterRuby":
		case "MonsterCup":
		case "MonsterCrown":
		case "MonsterEgg":
		case "MonsterTiara":
		case "MonsterCashSmall":
		case "MonsterCashMedium":
		case "MonsterCashBig":	
			// Monster valuables add score only when the mission enables monster scoring.
			if (MissionManager.missionData.monsterScoreEnabled == true) {
				MissionManager.AddScore (_type, _value, aCharacterData);
			}
			break;

		// Any other name is treated as an inventory item. A man who has it gets 5 (3 for
		// MammothTank), and a monster gets 3. A name found in both lists rewards both.
		default:		
			int _amount;

			if (aCharacterData.man != null) {
				if (_manItems.Contains (aPickupData.pickUp)) {
					_amount = aPickupData.pickUp == "MammothTank" ? 3 : 5;
					aCharacterData.man.manInventory.SetAmount (aPickupData.pickUp, _amount);
					if (spawnData.man.allowLockedUnits)
						aCharacterData.man.manInventory.UpdateItems (aPickupData.pickUp);
					aCharacterData.viewPortPanel.UpdateInventory (spawnData.man.allowLockedUnits);
					aCharacterData.viewPortPanel.PickUp ("Man_ItemUnknown_" + aPickupData.pickUp, _amount);
				}
			}

			if (aCharacterData.monster != null) {
				if (_monsterItems.Contains (aPickupData.pickUp)) {
					_amount = 3;
					aCharacterData.monster.monsterInventory.SetAmount (aPickupData.pickUp, _amount);
					if (spawnData.monster.allowLockedAttacks)
						aCharacterData.monster.monsterInventory.UpdateItems (aPickupData.pickUp);
					aCharacterData.viewPortPanel.UpdateInventory (spawnData.monster.allowLockedAttacks);
					aCharacterData.viewPortPanel.PickUp ("Monster_ItemUnknown_" + aPickupData.pickUp, _amount);
				}
			}

			break;
		}
	}	

	/// <summary>
	/// Sets the pickUpActive flag on every tracked pickup.
	/// </summary>
	public static void SetPickupsActive(bool aBool) {
		foreach (GameObject _targetGo in pickUps) {
			PickUp _pUp = _targetGo.GetComponent<PickUp> ();
			_pUp.pickUpActive = aBool;
		}
	}

	/// <summary>
	/// Only the list and counter are replaced. The spawned objects stay in the scene, and the
	/// holder, helper data and spawn data are kept.
	/// </summary>
	public static void Reset() {
		pickUpCounter = 0;
		pickUps = new List<GameObject>();
	}
}
