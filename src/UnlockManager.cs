/*
 * Records what the player has unlocked (missions, monsters, units, special attacks and retro
 * modes) and chooses which mission is selected next. Unlock is the entry point: named presets read
 * the next mission's entry from Data.Shared and call the per-kind unlock methods, while any other
 * string is treated as a single item. Each per-kind method adds to its own GameData list only when
 * the item is absent. Most then pass the item to AddToUnlockedList, which flags it on the new list
 * once; mission unlocks flag a side-prefixed name directly. Mission selection reads completion
 * flags through MissionManager.GetMissionProgress, and retro modes are stored on the profile
 * rather than in GameData.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using SimpleJSON;
using Rewired;
using Rewired.Integration.UnityUI;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;

public static class UnlockManager {
	/// <summary>
	/// TryToSelectUncompletedMission reassigns this to reference one of the GameData
	/// unlocked-mission lists, so it aliases that list rather than holding its own copy.
	/// </summary>
	public static List<string> unlockedMissions = new List<string>();
	public static List<string> availableMissions = new List<string>();

	/// <summary>
	/// manMissionData and monsterMissionData are overwritten by UnlockSpecialAttacksForMission and
	/// UnlockUnits with the last mission entry they looked up.
	/// </summary>
	public static Dictionary<string, DicEntry> missionData, manMissionData, monsterMissionData;
	/// <summary>
	/// Overwritten on every loop pass of CheckMissionProgress, so afterwards it holds the progress
	/// of the last mission in the checked range.
	/// </summary>
	public static MissionProgressData missionProgressData;
	public static Dictionary<string, DicEntry> monsterData;

	/// <summary>
	/// Presets are relative to GameData.mission. For example, with mission 4, "NextManMission"
	/// unlocks Mission5 and selects it if it passes the checks in TryToSelectNextMission.
	/// </summary>
	public static void Unlock(string item) {
		Debug.Log("[MissionManager] Unlock called for " + item);
		bool foundPreset = true;
		switch(item) {
			//Next mission actions
			case "NextManMission":
				UnlockManMission(GameData.mission + 1);
				TryToSelectNextMission("Man");
				break;
			// Mission 13 is unlocked only when Man missions 1 through 12 are all completed.
			// Otherwise the first uncompleted unlocked mission is selected instead.
			case "TestManMission13":
				if(CheckMissionProgress("Completed", "Man", 1, 12)) {
					UnlockManMission(13);
					GameData.manMission = 13;
				} else {
					TryToSelectUncompletedMission("Man");
				}
				break;
			case "NextMonsterMission":
				UnlockMonsterMission(GameData.mission + 1);
				TryToSelectNextMission("Monster");
				break;
			case "TestMonsterMission13":
				if(CheckMissionProgress("Completed", "Monster", 1, 12)) {
					UnlockMonsterMission(13);
					GameData.monsterMission = 13;
				} else {
					TryToSelectUncompletedMission("Monster");
				}
				break;
			case "NextMonster":
				// The monster comes from the ManMissions entry of the next mission, and its
				// special attacks are unlocked through that same entry.
				Dictionary<string, DicEntry> mission = Data.Shared["ManMissions"].d["Mission" + (GameData.mission + 1)].d;
				string monsterToUnlock = mission["Monster"].s;
				UnlockMonster(monsterToUnlock);
				UnlockSpecialAttacksForMission(GameData.mission + 1);
				break;
			case "NextUnit":
				// Units come from the next mission's ManDefenses list in MonsterMissions.
				UnlockUnits(GameData.mission + 1);
				break;
			//It's a single item
			default:
				foundPreset = false;
				break;
		}

		//The item is a single unit/monster to unlock
		if(!foundPreset) {
			Debug.Log("[MissionManager] Unlock preset not found for " + item);
			if(GameData.manOrMonster == "Man") {
				if(GameData.manInventory.ContainsKey(item)) {
					UnlockUnit(item);
				}
			} else {  //Monster
				if(GameData.monsterInventory.ContainsKey(item)) {
					UnlockSpecialAttack(item);
				} else {
					UnlockMonster(item);
				}
			}
		}
	}
	/// <summary>
	/// Selection changes only when the next mission passes three gates in order for the given side:
	/// available, unlocked, and not yet completed. If any gate fails, the current selection is kept
	/// and only a log line is written.
	/// </summary>
	public static void TryToSelectNextMission(string manOrMonster) {
		if(manOrMonster == "Man") {
			if(GameData.availableManMissions.Contains("Mission" + (GameData.mission + 1))) {
				if(GameData.unlockedManMissions.Contains("Mission" + (GameData.mission + 1))) {
					MissionProgressData missionProgress = MissionManager.GetMissionProgress(GameData.mission + 1);
					if(!missionProgress.manCompleted) {
						GameData.manMission = GameData.mission + 1;
					} else {
						Debug.Log("[MissionManager] Wanted to select a next mission that was already completed!");
					}
				} else {
					Debug.Log("[MissionManager] Wanted to select a next mission that was not unlocked!");
				}
			} else {
				Debug.Log("[MissionManager] Wanted to select a next mission that was not available!");
			}
		} else {  //Monster
			if(GameData.availableMonsterMissions.Contains("Mission" + (GameData.mission + 1))) {
				if(GameData.unlockedMonsterMissions.Contains("Mission" + (GameData.mission + 1))) {
					MissionProgressData missionProgress = MissionManager.GetMissionProgress(GameData.mission + 1);
					if(!missionProgress.monsterCompleted) {
						GameData.monsterMission = GameData.mission + 1;
					} else {
						Debug.Log("[MissionManager] Wanted to select a next mission that was already completed!");
					}
				} else {
					Debug.Log("[MissionManager] Wanted to select a next mission that was not unlocked!");
				}
			} else {
				Debug.Log("[MissionManager] Wanted to select a next mission that was not available!");
			}
		}
	}
	/// <summary>
	/// Walks the unlocked list in stored order and stops at the first mission not completed for the
	/// given side. If every mission is completed, the last one in the list ends up selected; an
	/// empty list selects 0.
	/// </summary>
	public static void TryToSelectUncompletedMission(string manOrMonster) {
		bool completed = false;
		int missionNum = 0;
		unlockedMissions = manOrMonster == "Man" ? GameData.unlockedManMissions : GameData.unlockedMonsterMissions;
		foreach(string name in unlockedMissions) {
			// Drops the seven-character "Mission" prefix, so "Mission12" parses to 12. A name
			// without that prefix and a number makes int.Parse throw.
			missionNum = int.Parse(name.Substring(7, (name.Length - 7)));
			completed = CheckMissionProgress("Completed", manOrMonster, missionNum, missionNum);
			Debug.Log("[MissionManager] TryToSelectUncompletedMission missionNumber: " + missionNum + " Completed: " + completed);
			if(!completed) {
				break;
			}
		}
		if(manOrMonster == "Man") {
			GameData.manMission = missionNum;
		} else {
			GameData.monsterMission = missionNum;
		}
		Debug.Log("[MissionManager] TryToSelectUncompletedMission mission selected: " + missionNum);
	}
	//Returns true if all specified missions are completed
	public static bool CheckMissionProgress(string type, string manOrMonster, int startRange, int endRange) {
		// The range is inclusive, so 1..12 gives missionCount 12 and needs all twelve flags set.
		// An unknown type or side string counts nothing. If endRange is below startRange,
		// missionCount is zero or negative, the loop never runs, and the method returns true.
		int reqCount = 0;
		int missionCount = endRange - startRange + 1;
		for(int i = startRange; i <= endRange; i++) {
			missionProgressData = MissionManager.GetMissionProgress(i);
			switch(type) {
				case "Completed":
					if(manOrMonster == "Man" && missionProgressData.manCompleted) {
						reqCount++;
					}
					if(manOrMonster == "Monster" && missionProgressData.monsterCompleted) {
						reqCount++;
					}
					break;
				case "PerfectScore":
					if(manOrMonster == "Man" && missionProgressData.manPerfectScore) {
						reqCount++;
					}
					if(manOrMonster == "Monster" && missionProgressData.monsterPerfectScore) {
						reqCount++;
					}
					break;
				case "TimeBeaten":
					if(manOrMonster == "Man" && missionProgressData.manTimeBeaten) {
						reqCount++;
					}
					if(manOrMonster == "Monster" && missionProgressData.monsterTimeBeaten) {
						reqCount++;
					}
					break;
				case "CoinFound":
					if(manOrMonster == "Man" && missionProgressData.manCoinFound) {
						reqCount++;
					}
					if(manOrMonster == "Monster" && missionProgressData.monsterCoinFound) {
						reqCount++;
					}
					break;
			}
		}
		Debug.Log("[UnlockManager] CheckMissionProgress called: " + type + ", " + manOrMonster + ", " + startRange + ", " + endRange + ", count: " + reqCount);
		if(missionCount <= reqCount) {
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// An item reaches the new list only on its first unlock. Once an item has been removed from
	/// the new list, unlocking it again does not flag it as new again.
	/// </summary>
	public static void AddToUnlockedList(string item) {
		if(GameData.unlockedList.IndexOf(item) == -1) {
			GameData.unlockedList.Add(item);
			Debug.Log("[UnlockManager] Added to unlocked list: " + item);
			AddToNewList(item);
		} else {
			Debug.Log("[UnlockManager] Item was already on unlocked list: " + item);
		}
	}
	public static void AddToNewList(string item) {
		if(GameData.newList.IndexOf(item) == -1) {
			GameData.newList.Add(item);
			Debug.Log("[UnlockManager] Added to new list: " + item);
		} else {
			Debug.Log("[UnlockManager] Item was already on new list: " + item);
		}
	}
	/// <summary>
	/// AddToNewList never adds duplicates, so removing the first occurrence clears the item
	/// entirely.
	/// </summary>
	public static void RemoveFromNewList(string item) {
		if(GameData.newList.IndexOf(item) != -1) {
			GameData.newList.Remove(item);
			Debug.Log("[UnlockManager] RemoveFromNewList Removed from new list: " + item);
		} else {
			Debug.Log("[UnlockManager] RemoveFromNewList Item was not on new list: " + item);
		}
	}
	public static bool IsOnNewList(string item) {
		if(GameData.newList.IndexOf(item) != -1) {
			Debug.Log("[UnlockManager] Item was on new list: " + item);
			return true;
		} else {
			return false;
		}
	}
	public static void UnlockManMission(int missionNumber) {
		Debug.Log("[UnlockManager] UnlockManMission received with mission: " + missionNumber);
		string missionString = "Mission" + missionNumber;
		// Mission numbers are compared against the count of available missions. With ten
		// available, Mission11 is rejected under the same log message used for an already-unlocked
		// mission.
		if(GameData.unlockedManMissions.IndexOf(missionString) == -1 && missionNumber <= GameData.availableManMissions.Count) {
			GameData.unlockedManMissions.Add(missionString);
			Debug.Log("[UnlockManager] UnlockManMission added: " + missionString);
			// The "Man" prefix, as in "ManMission5", lets the Man and Monster versions of the same
			// mission be flagged as new separately.
			AddToNewList("Man" + missionString);
		} else {
			Debug.Log("[UnlockManager] " + missionString + " was already unlocked!");
		}
	}
	public static void UnlockMonsterMission(int missionNumber) {
		Debug.Log("[UnlockManager] UnlockMonsterMission received with mission: " + missionNumber);
		string missionString = "Mission" + missionNumber;
		// Follows the same bounds rule as UnlockManMission, checked against the available Monster
		// missions.
		if(GameData.unlockedMonsterMissions.IndexOf(missionString) == -1 && missionNumber <= GameData.availableMonsterMissions.Count) {
			GameData.unlockedMonsterMissions.Add(missionString);
			Debug.Log("[UnlockManager] UnlockMonsterMission added: " + missionString);
			// The "Monster" prefix keeps this flag distinct from the Man flag for the same mission
			// number.
			AddToNewList("Monster" + missionString);
		} else {
			Debug.Log("[UnlockManager] " + missionString + " was already unlocked!");
		}
	}
	public static void UnlockMonster(string monster) {
		Debug.Log("[UnlockManager] UnlockMonster received with monster: " + monster);
		if(GameData.unlockedMonsters.IndexOf(monster) == -1) {
			GameData.unlockedMonsters.Add(monster);
			Debug.Log("[UnlockManager] UnlockMonster added: " + monster);
			AddToUnlockedList(monster);
			// Only a newly unlocked monster becomes the current monsterUser; an already unlocked
			// one leaves the current choice unchanged.
			GameData.monsterUser = monster;
		} else {
			Debug.Log("[UnlockManager] " + monster + " was already unlocked!");
		}
	}
	public static void UnlockUnits(int missionNumber) {
		Debug.Log("[UnlockManager] UnlockUnits received with mission: " + missionNumber);
		monsterMissionData = Data.Shared["MonsterMissions"].d["Mission" + missionNumber].d;
		// Each list entry's string value is a unit name.
		for(int i = 0; i < monsterMissionData["ManDefenses"].l.Count; i++) {
			DicEntry entry = monsterMissionData["ManDefenses"].l[i];
			if(GameData.unlockedUnits.IndexOf(entry.s) == -1) {
				GameData.unlockedUnits.Add(entry.s);
				Debug.Log("[UnlockManager] Added to unlocked units: " + entry.s);
				AddToUnlockedList(entry.s);
			} else {
				Debug.Log("[UnlockManager] " + entry.s + " was already unlocked!");
			}
		}
	}
	public static void UnlockUnit(string unit) {
		Debug.Log("[UnlockManager] UnlockUnit received with unit: " + unit);
		if(GameData.unlockedUnits.IndexOf(unit) == -1) {
			GameData.unlockedUnits.Add(unit);
			Debug.Log("[UnlockManager] Added to unlocked units: " + unit);
			AddToUnlockedList(unit);
		} else {
			Debug.Log("[UnlockManager] " + unit + " was already unlocked!");
		}	
	}
	public static void UnlockSpecialAttacksForMonster(string monster) {
		Debug.Log("[UnlockManager] UnlockSpecialAttacksForMonster received with monster: " + monster);
		monsterData = Data.Shared["Monster"].d[monster].d;
		// Uses the same per-attack logic as UnlockSpecialAttacksForMission, but looks the monster
		// up directly by name.
		for(int i = 0; i < monsterData["SpecialAttacks"].l.Count; i++) {
			DicEntry entry = monsterData["SpecialAttacks"].l[i];
			if(GameData.unlockedSpecialAttacks.IndexOf(entry.s) == -1) {
				GameData.unlockedSpecialAttacks.Add(entry.s);
				Debug.Log("[UnlockManager] Monster: " + monster + " special attack added: " + entry.s);
				AddToUnlockedList(entry.s);
			} else {
				Debug.Log("[UnlockManager] " + entry.s + " was already unlocked!");
			}
		}
	}
	public static void UnlockSpecialAttack(string specialAttack) {
		Debug.Log("[UnlockManager] UnlockSpecialAttacks received: " + specialAttack);
		if(GameData.unlockedSpecialAttacks.IndexOf(specialAttack) == -1) {
			GameData.unlockedSpecialAttacks.Add(specialAttack);
			Debug.Log("[UnlockManager] SpecialAttack added: " + specialAttack);
			AddToUnlockedList(specialAttack);
		} else {
			Debug.Log("[UnlockManager] " + specialAttack + " was already unlocked!!!");
		}
	}
	public static void UnlockSpecialAttacksForMission(int missionNumber) {
		Debug.Log("[UnlockManager] UnlockSpecialAttacksForMission received with mission: " + missionNumber);
		string monster = "Unknown";
		manMissionData = Data.Shared["ManMissions"].d["Mission" + missionNumber].d;
		// The monster comes from the ManMissions entry, and this overwrites the initial "Unknown"
		// before any use.
		monster = manMissionData["Monster"].s;
		monsterData = Data.Shared["Monster"].d[monster].d;
		for(int i = 0; i < monsterData["SpecialAttacks"].l.Count; i++) {
			DicEntry entry = monsterData["SpecialAttacks"].l[i];
			if(GameData.unlockedSpecialAttacks.IndexOf(entry.s) == -1) {
				GameData.unlockedSpecialAttacks.Add(entry.s);
				Debug.Log("[UnlockManager] Monster: " + monster + " special attack added: " + entry.s);
				AddToUnlockedList(entry.s);
			} else {
				Debug.Log("[UnlockManager] " + entry.s + " was already unlocked!");
			}
		}
	}

    //Unlocks a new RetroMode if there are any
    public static void UnlockRandomRetroMode()
    {
        // Starts from every RetroModes enum name; a stored name that matches no enum value simply
        // removes nothing.
        List<string> allRetroModes = System.Enum.GetNames(typeof(GraphicsSettings.RetroModes)).ToList();
        //Let's remove the Retromodes already unlocked, if all retromodes have been unlocked then let's not do anything
        foreach (string aLockedRetroMode in ProfileManager.profileData.profileGameData.unlockedRetroModes)
        {
            allRetroModes.Remove(aLockedRetroMode);
        }
        // Once every mode is already unlocked, nothing changes.
        if (allRetroModes.Count == 0)
        {
            return;
        }
        
        //Else, let's unlock a random retromode
        UnlockRetroMode((GraphicsSettings.RetroModes) System.Enum.Parse(typeof(GraphicsSettings.RetroModes), allRetroModes[UnityEngine.Random.Range(0, allRetroModes.Count)]));
    }
    //Unlock a specific retromode
    public static void UnlockRetroMode(GraphicsSettings.RetroModes aRetroMode)
    {
        Debug.Log("[UnlockManager] UnlockRetroMode(). New RetroMode is " + aRetroMode.ToString());

        string retroModeString = aRetroMode.ToString();

        //Add it to the unlocked retromodes if it's not in there yet
        if (!ProfileManager.profileData.profileGameData.unlockedRetroModes.Contains(retroModeString)) {
            ProfileManager.profileData.profileGameData.unlockedRetroModes.Add(retroModeString);
        }

        // Logs the whole unlocked list after each call.
        foreach (string retromode in ProfileManager.profileData.profileGameData.unlockedRetroModes)
        {
            Debug.Log(retromode);
        }
    }
}
