/*
 * Reads developer cheat keys once per frame and turns them into changes to game state, the
 * interface and the camera. Update is the only entry point that routes input: it checks typed
 * words while the menu panel is open, runs the interface-camera toggle everywhere, then picks the
 * achievements or menu key set in the Menu scene and the level key set in the Level scene. Menu
 * cheats write straight into GameData and sometimes save the profile, while level cheats end
 * missions, hand out pickups and move the camera through SetCameraOnObject. The only state kept
 * between frames is catText, the buffer of typed characters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets Unity serialize this plain class, with its public catText, when an instance is held in a
/// serialized field.
/// </summary>
[System.Serializable]

public class CheatManager : object {

	// Data
	public string catText = string.Empty;

	// Initialize
	public void Initialize () {}
	
	// Update
	public void Update () {

		// Typing cheats
		if (Scripts.interfaceScript.menuPanel.activeSelf == true) CheckForTypingCheats();

		// General ones
		UpdateCheats();

		// Menu ones
		if (Data.scene == "Menu") {
			// With the achievements panel open, the number keys go to medal updates only, so the
			// menu dialog and unlock keys cannot fire at the same time.
			if (Scripts.interfaceScript.achievementsPanel.activeSelf == true) {
				UpdateAchievementsCheats();
			} else {
				UpdateMenuCheats();
			}

		}

		// Level ones
		if (Data.scene == "Level") {
			// Level cheats run after UpdateCheats in the same frame, which matters for the
			// interface camera toggle.
			UpdateLevelCheats();
		}

	}

	// UpdateCheats
	public void UpdateCheats () {

		// Toggle interface
		if (Input.GetKeyDown(KeyCode.V) || Input.GetButtonDown("RightAnalogButton")) {
			Debug.Log("[LevelScript] Interface toggle called!");
			// This runs before UpdateLevelCheats, so in a level with the game panel hidden,
			// turning the camera off is undone later in the same frame.
			Scripts.interfaceScript.interfaceCamera.enabled = !Scripts.interfaceScript.interfaceCamera.enabled;
		}

	}

	// UpdateMenuCheats
	public void UpdateMenuCheats () {
		
		// Show the BuySpecialAttacks page
		if (Input.GetKeyUp(KeyCode.Alpha1)) {
			// Menu cheats use GetKeyUp, so they fire when the key is released, once per press.
			Scripts.interfaceScript.ShowCustomDialog(true, "BUY SPECIAL ATTACKS", "DON'T FORGET TO BUY MORE SPECIAL ATTACKS!", "Orange");
		}

		// Shows the Monster selector
		if (Input.GetKeyUp(KeyCode.Alpha2)) {
			Scripts.interfaceScript.ShowDialog("MonsterSelect", true);
		}

		// Shows the Monster customizer
		if (Input.GetKeyUp(KeyCode.Alpha3)) {
			Scripts.interfaceScript.ShowDialog("MonsterSelectCustomize", true);
		}

		// Shows the Man shop
		if (Input.GetKeyUp(KeyCode.Alpha4)) {
			Scripts.interfaceScript.ShowDialog("ManShop", true);
		}

		// Shows the Man shop upgrade
		if (Input.GetKeyUp(KeyCode.Alpha5)) {
			Scripts.interfaceScript.ShowDialog("ManShopUpgrade", true);
		}

		// Unlock all missions
		if (Input.GetKeyUp(KeyCode.Alpha0)) {
			// Keys 0, 9, 8 and 7 call the same helpers that UnlocksForStreamers uses, one at a
			// time.
			UnlockAllMissions();
		}

		// Unlock Monsters
		if (Input.GetKeyUp(KeyCode.Alpha9)) {
			UnlockAllMonsters();
		}

		// Unlock special attacks
		if (Input.GetKeyUp(KeyCode.Alpha8)) {
			UnlockAllAttacks();
		}

		// Unlock units
		if (Input.GetKeyUp(KeyCode.Alpha7)) {
			UnlockAllUnits();
		}

		// Gives both men and Monsters cash
		if (Input.GetKeyUp(KeyCode.Q)) {
			Debug.Log("[Cheats] Give 100000 cash for Man and Monster");
			// Adds to the current balance rather than setting it, so each release gives another
			// 100000. No profile save is made here.
			GameData.manMoney += 100000;
			GameData.monsterMoney += 100000;
			Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
			// UpdateMoney is called after both balances change so the shown amount matches
			// GameData.
			Scripts.interfaceScript.UpdateMoney();
		}

		// Gives both men and Monsters coins
		if (Input.GetKeyUp(KeyCode.R)) {
			Debug.Log("[Cheats] Add 1 coin for Man and Monster");
			GameData.manCoins ++;
			GameData.monsterCoins ++;
			Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
			Scripts.interfaceScript.UpdateCoins();
		}

		// Gives missions unlocks
		if (Input.GetKeyUp(KeyCode.U)) {
			Debug.Log("[Cheats] Give selected mission unlocks for mission: " + GameData.mission);
			// Acts on whatever mission GameData.mission currently selects: it is first marked
			// completed, then its unlocks are granted.
			MissionManager.UpdateMissionProgress("Completed", true);
			MissionManager.GiveMissionUnlocks();
			// Only mission panels that are open are redrawn, because GetComponent is reached only
			// when the panel is active.
			if (Scripts.interfaceScript.manMissionPanel.activeSelf == true) Scripts.interfaceScript.manMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			if (Scripts.interfaceScript.monsterMissionPanel.activeSelf == true) Scripts.interfaceScript.monsterMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
			ProfileManager.SaveUserProfile();
		}

		// Gives missions unlocks for 12 missions
		if (Input.GetKeyUp(KeyCode.Y)) {
			Debug.Log("[Cheats] Give selected mission unlocks for 12 missions.");
			// Runs missions 1 to 12 inclusive. GameData.mission is overwritten on each pass and
			// stays at 12 afterwards.
			for (int i = 1; i < 13; i ++) {
				GameData.mission = i;
				MissionManager.UpdateMissionProgress("Completed", true);
				MissionManager.GiveMissionUnlocks();
			}
			// Maps are refreshed and the profile is saved once, after the loop, not for each
			// mission.
			if (Scripts.interfaceScript.manMissionPanel.activeSelf == true) Scripts.interfaceScript.manMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			if (Scripts.interfaceScript.monsterMissionPanel.activeSelf == true) Scripts.interfaceScript.monsterMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
			ProfileManager.SaveUserProfile();
		}

		// Gives missions unlocks for 30 missions
		if (Input.GetKeyUp(KeyCode.T)) {
			Debug.Log("[Cheats] Give selected mission unlocks for 30 missions.");
			// Same as the 12-mission cheat but for missions 1 to 30, leaving GameData.mission at
			// 30.
			for (int i = 1; i < 31; i ++) {
				GameData.mission = i;
				MissionManager.UpdateMissionProgress("Completed", true);
				MissionManager.GiveMissionUnlocks();
			}
			if (Scripts.interfaceScript.manMissionPanel.activeSelf == true) Scripts.interfaceScript.manMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			if (Scripts.interfaceScript.monsterMissionPanel.activeSelf == true) Scripts.interfaceScript.monsterMissionPanel.GetComponent<MissionPanel>().UpdateMap();
			Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
			ProfileManager.SaveUserProfile();
		}

		// Unlock retro mode
		if (Input.GetKeyUp(KeyCode.M)) {
			// The profile is saved right after the unlock so the retro mode persists.
			UnlockManager.UnlockRandomRetroMode();
			ProfileManager.SaveUserProfile();
		}

	}

	// UnlocksForStreamers
	public void UnlocksForStreamers () {

		// Unlock everything
		UnlockAllMissions();
		// Unlocks missions, monsters, attacks and units in that order, each playing its own pickup
		// sound.
		UnlockAllMonsters();
		UnlockAllAttacks();
		UnlockAllUnits();

		// Unlike the Q cheat, this sets absolute values: 1000000 money and 30 coins for each side,
		// whatever they held before.
		GameData.manMoney = 1000000;
		GameData.monsterMoney = 1000000;
		GameData.manCoins = GameData.monsterCoins = 30;
		// Data.saveUserData is cleared last, after all the unlocked state has been written.
		Data.saveUserData = false;

	}

	// UnlockAllMissions
	public void UnlockAllMissions () {

		// Cheats for unlocking all missions
		Debug.Log("[Cheats] Unlock all missions");
		// Copies the available mission values into the unlocked ones for both sides.
		GameData.unlockedManMissions = GameData.availableManMissions;
		GameData.unlockedMonsterMissions = GameData.availableMonsterMissions;
		Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");
		// Both skip flags are cleared after the missions are unlocked.
		GameData.skipToManGame = false;
		GameData.skipToMonsterGame = false;

	}

	// UnlockAllMonsters
	public void UnlockAllMonsters () {

		// Cheats for unlocking all Monsters
		Debug.Log("[Cheats] Unlock monsters");
		// Replaces the interface's monster list with a fixed list of 12 names, then gives that
		// same list to GameData.
		Scripts.interfaceScript.allMonsters = new List<string>() {
			"Browser", "WolfMan", "SnakeEyes", "Minotaur", "Mantis", "FishMan", "MonkeyKing", "LizardMan", "Cyclops",
			"Mecha", "Bear", "SharkBoy"
		};
		GameData.unlockedMonsters = Scripts.interfaceScript.allMonsters;
		Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");

	}

	// UnlockAllAttacks
	public void UnlockAllAttacks () {

		// Cheats for unlocking all special attacks
		Debug.Log("[Cheats] Unlock special attacks");
		// Fixed list of 15 special attack names, shared with GameData in the same way.
		Scripts.interfaceScript.allSpecialAttacks = new List<string>() {
			"FireBall", "ToxicBall", "EnergyBall", "ElectricityBurst", "FlameBurst", "ShockwaveBurst", "Shield", "Rage", "Invisible",
			"SpinAttack", "SlamAttack", "DashAttack", "Fart", "DeathRay", "Minions"
		};
		GameData.unlockedSpecialAttacks = Scripts.interfaceScript.allSpecialAttacks;
		Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");

	}

	// UnlockAllUnits
	public void UnlockAllUnits () {

		// Cheats for unlocking all units
		Debug.Log("[Cheats] Unlock units");
		// Fixed list of 18 unit names, shared with GameData in the same way.
		Scripts.interfaceScript.allUnits = new List<string>() {
			"GunTurret", "Tank", "Boat", "Helicopter", "HeavyTank", "HeavyHelicopter", "HeavyBoat", "MissileTurret", "Watermine", "TeslaCoil",
			"Zeppelin", "MammothTank", "JetFighter", "LaserTurret", "Mine", "RedBarrel", "TNT", "SupplyDrop"
		};
		GameData.unlockedUnits= Scripts.interfaceScript.allUnits;
		Scripts.audioManager.PlaySFX("Interface/PickUpCashBig");

	}

	// UpdateAchievementsCheats
	private void UpdateAchievementsCheats () {

		// Page 1 maps the number keys to Man medals and page 2 to Monster medals. On any other
		// page no key does anything.
		int currentPage = Scripts.interfaceScript.achievementsPanel.GetComponent<MedalsOverviewPanel>().currentPage;

		// Time for Man achievements
		if (currentPage == 1) {

			// Update medals
			if (Input.GetKeyDown(KeyCode.Alpha1)) Scripts.interfaceScript.UpdateMedals("ManCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha2)) Scripts.interfaceScript.UpdateMedals("ManCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha3)) Scripts.interfaceScript.UpdateMedals("ManCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha4)) Scripts.interfaceScript.UpdateMedals("ManPerfectScore");
			if (Input.GetKeyDown(KeyCode.Alpha5)) Scripts.interfaceScript.UpdateMedals("ManTimeBeaten");
			if (Input.GetKeyDown(KeyCode.Alpha6)) Scripts.interfaceScript.UpdateMedals("ManCoinFound");
			if (Input.GetKeyDown(KeyCode.Alpha7)) {
				// Money is set before UpdateMedals so the money medal sees a balance of 1000000
				// when it checks.
				GameData.manMoney = 1000000;
				Scripts.interfaceScript.UpdateMedals("ManMoney");
			}
			if (Input.GetKeyDown(KeyCode.Alpha8)) Scripts.interfaceScript.UpdateMedals("ManCrate");
			if (Input.GetKeyDown(KeyCode.Alpha9)) Scripts.interfaceScript.UpdateMedals("ManMonster");
			if (Input.GetKeyDown(KeyCode.Alpha0)) Scripts.interfaceScript.UpdateMedals("ManUnit");

		}

		// Time for Monster achievements
		if (currentPage == 2) {

			// Update medals
			if (Input.GetKeyDown(KeyCode.Alpha1)) Scripts.interfaceScript.UpdateMedals("MonsterCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha2)) Scripts.interfaceScript.UpdateMedals("MonsterCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha3)) Scripts.interfaceScript.UpdateMedals("MonsterCompleted");
			if (Input.GetKeyDown(KeyCode.Alpha4)) Scripts.interfaceScript.UpdateMedals("MonsterPerfectScore");
			if (Input.GetKeyDown(KeyCode.Alpha5)) Scripts.interfaceScript.UpdateMedals("MonsterTimeBeaten");
			if (Input.GetKeyDown(KeyCode.Alpha6)) Scripts.interfaceScript.UpdateMedals("MonsterCoinFound");
			if (Input.GetKeyDown(KeyCode.Alpha7)) {
				// Same ordering as on the Man page: the balance is written first, then the medal
				// update reads it.
				GameData.monsterMoney = 1000000;
				Scripts.interfaceScript.UpdateMedals("MonsterMoney");
			}
			if (Input.GetKeyDown(KeyCode.Alpha8)) Scripts.interfaceScript.UpdateMedals("MonsterBuilding");
			if (Input.GetKeyDown(KeyCode.Alpha9)) Scripts.interfaceScript.UpdateMedals("MonsterCity");
			if (Input.GetKeyDown(KeyCode.Alpha0)) Scripts.interfaceScript.UpdateMedals("MonsterSpecialAttack");

		}

	}

	// UpdateLevelCheats
	public void UpdateLevelCheats () {

		// Show the level camera if needed to show progress bars
		if (Scripts.interfaceScript.gamePanel.activeSelf == false && Scripts.interfaceScript.interfaceCamera.enabled == false) {
			// Turns the interface camera back on whenever the game panel is hidden, so the
			// progress bars stay visible.
			Scripts.interfaceScript.interfaceCamera.enabled = true;
		}

		// Toggles inventory
		if (Input.GetKeyDown(KeyCode.I)) {
			if (Scripts.interfaceScript.gamePanelScript.viewportPanel.inventory.activeSelf == true) {
				Scripts.interfaceScript.gamePanelScript.viewportPanel.Show(Scripts.interfaceScript.gamePanelScript.viewportPanel.inventory);
			} else {
				Scripts.interfaceScript.gamePanelScript.viewportPanel.inventory.SetActive(true);
			}
		}
		
		// Game over win
		if (Input.GetKeyDown(KeyCode.K)) {
			// Playing as Man, victory is ended directly only when no monsters are left.
			if (GameData.manOrMonster == "Man") {
				if (CharacterManager.monsters.Count == 0) {
					MissionManager.EndMission("VictoryMan");
				} else {
					// While monsters remain, this press calls KillCheat on each one and does not
					// call EndMission itself.
					foreach (Monster monster in CharacterManager.monsters) {
						monster.KillCheat();
					}
				}
			} else {
				// Playing as Monster, victory is ended at once with no check.
				MissionManager.EndMission("VictoryMonster");
			}
		}

		// Game over loss
		if (Input.GetKeyDown(KeyCode.L)) {
			// The loss outcome depends on the side: DefeatMan for Man, otherwise DeathMonster.
			MissionManager.EndMission(GameData.manOrMonster == "Man" ? "DefeatMan" : "DeathMonster");
		}

		// Game over Man Dies
		if (Input.GetKeyDown(KeyCode.Semicolon)) {
			MissionManager.EndMission("DeathMan");
		}

		// Game over Monster Dies
		if (Input.GetKeyDown("'")) {
			// Uses Unity's key-name string for the apostrophe key, since this call takes a name.
			MissionManager.EndMission("DeathMonster");
		}

		// Cheats for showing debug interface with selected city - could have conflicts with key presses
		// Keypad enter
		if (Input.GetKeyUp(KeyCode.KeypadEnter)) {
			string cameraIcon = string.Empty;
			if (Data.scene == "Level") {
				// When reached through Update the scene is always Level, so the mission city name
				// plus "Icon" is used. For example, city "Harbor" becomes "HarborIcon", and
				// SetCameraOnObject then looks for "HarborIconCamera_Dummy".
				cameraIcon = MissionManager.missionData.city + "Icon";
			} else {
				cameraIcon = "MenuIcon";
			}
			SetCameraOnObject(cameraIcon);
		}

		// Camera CheatManager
		// Up
		if (Input.GetKeyUp(KeyCode.Keypad8)) {
			// Each direction name gets "Camera_Dummy" added in SetCameraOnObject, so "North" needs
			// an object called "NorthCamera_Dummy" in the scene.
			SetCameraOnObject("North");
		}
		// Down
		if (Input.GetKeyUp(KeyCode.Keypad2)) {
			SetCameraOnObject("South");
		}
		// Left
		if (Input.GetKeyUp(KeyCode.Keypad4)) {
			SetCameraOnObject("West");
		}
		// Right
		if (Input.GetKeyUp(KeyCode.Keypad6)) {
			SetCameraOnObject("East");
		}
		// Corner up
		if (Input.GetKeyUp(KeyCode.Keypad9)) {
			SetCameraOnObject("NorthEast");
		}
		// Corner down
		if (Input.GetKeyUp(KeyCode.Keypad3)) {
			SetCameraOnObject("SouthEast");
		}
		// Corner left
		if (Input.GetKeyUp(KeyCode.Keypad1)) {
			SetCameraOnObject("SouthWest");
		}
		// Corner right
		if (Input.GetKeyUp(KeyCode.Keypad7)) {
			SetCameraOnObject("NorthEast");
		}

		// Overview
		if (Input.GetKeyUp(KeyCode.Keypad5)) {
			// Keypad 5 targets "TopDown", which resolves to "TopDownCamera_Dummy".
			SetCameraOnObject("TopDown");
		}

		// Fog down
		if (Input.GetKeyUp(KeyCode.KeypadPlus)) {
			// Each release moves the fog end distance by 100, with no upper or lower bound here.
			RenderSettings.fogEndDistance += 100;
		}

		// Fog up
		if (Input.GetKeyUp(KeyCode.KeypadMinus)) {
			RenderSettings.fogEndDistance -= 100;
		}

		// Switch camera
		if (Input.GetKeyUp(KeyCode.Keypad0)) {
			if (GameData.manOrMonster == "Man") {
				// Only the camera for the side being played is toggled.
				Scripts.manScript.ToggleCamera();
			} else {
				Scripts.monsterScript.ToggleCamera();
			}
		}

		// Monster cheats - O and [ ]
		if (GameData.manOrMonster == "Monster") {

			// Set Monster invisible
			if (Input.GetKeyUp(KeyCode.O)) {
				// Transform.Find with a plain name searches only the direct children of
				// monsterObject, so the object has to be named the skeleton prefix plus "Pelvis".
				string skeleton = Scripts.monsterScript.monsterData.skeleton;
				// Flips that child's active state, so pressing O twice brings it back.
				Scripts.monsterScript.monsterObject.transform.Find(skeleton + "Pelvis").gameObject.SetActive(!Scripts.monsterScript.monsterObject.transform.Find(skeleton + "Pelvis").gameObject.activeSelf);
				Debug.Log("[CheatManager] O - Oh my! Where is the Monster?");
			}

			// Decrease scale
			if (Input.GetKeyUp(KeyCode.LeftBracket)) {
				// Shrinks the scale by 0.1 with a floor of 0.1. For example, 0.15 becomes 0.1, not
				// 0.05.
				Scripts.monsterScript.monsterData.scale = Mathf.Max(0.1f, Scripts.monsterScript.monsterData.scale - 0.1f);
			}

			// Increase scale
			if (Input.GetKeyUp(KeyCode.RightBracket)) {
				// Grows the scale by 0.1 with a ceiling of 10. For example, 9.95 becomes 10.
				Scripts.monsterScript.monsterData.scale = Mathf.Min(10f, Scripts.monsterScript.monsterData.scale + 0.1f);
			}

			// Return if no monsters
			if (CharacterManager.monsters.Count == 0) return;
			// Only the first monster in the list gets the pickups.
			Monster monster = CharacterManager.monsters[0];
			PickUpData pickUpData = new PickUpData();
			// A fresh PickUpData with value 1 is built every frame, even when no pickup key is
			// pressed.
			pickUpData.value = 1;

			// 1 - Restore health
			if (Input.GetKeyDown(KeyCode.Alpha1)) {
				// pickUp and type are both set to the same string through the chained assignment.
				pickUpData.pickUp = pickUpData.type = "PickUpMonsterRestoreHealth";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(monster.gameObject));
			}

			// 2 - Random attack
			if (Input.GetKeyDown(KeyCode.Alpha2)) {
				pickUpData.pickUp = pickUpData.type = "PickUpMonsterRandomAttack";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(monster.gameObject));
			}

		} else {

			// Set Man invisible
			if (Input.GetKeyUp(KeyCode.O)) {
				Scripts.manScript.ToggleManVisibility();
				Debug.Log("[CheatManager] O - Oh my! Where is the Man?");
			}

			// Return if no men
			if (CharacterManager.men.Count == 0) return;
			Man man = CharacterManager.men[0];
			PickUpData pickUpData = new PickUpData();
			pickUpData.value = 1;

			// 1 - Shotgun
			if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha1)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManShotgun";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			} else if (Input.GetKeyDown(KeyCode.Alpha1)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManHeavyGun";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 2 - Minigun
			if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha2)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManMinigun";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			} else if (Input.GetKeyDown(KeyCode.Alpha2)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManLaser";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}

			// 3 - Rocket launcher
			if (Input.GetKeyDown(KeyCode.Alpha3)) {
				// Keys 3 to 0 have no Shift variant, and each grants one pickup to the first man.
				pickUpData.pickUp = pickUpData.type = "PickUpManRocketLauncher";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}

			// 4 - Gun
			if (Input.GetKeyDown(KeyCode.Alpha4)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManLightningGun";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 5 - Weapon max
			if (Input.GetKeyDown(KeyCode.Alpha5)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManWeaponMax";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 6 - Max health
			if (Input.GetKeyDown(KeyCode.Alpha6)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManHealthMax";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 7 - Max Jetpack
			if (Input.GetKeyDown(KeyCode.Alpha7)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManJetpackMax";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 8 - Parachute Frenzy
			if (Input.GetKeyDown(KeyCode.Alpha8)) {
				// Parachute pickups use type names without the Man prefix, but they still go to
				// the first man.
				pickUpData.pickUp = pickUpData.type = "PickUpParachuteFrenzy";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}
			
			// 9 - Parachute Grid
			if (Input.GetKeyDown(KeyCode.Alpha9)) {
				pickUpData.pickUp = pickUpData.type = "PickUpParachuteGrid";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}

			// 0 - Random unit
			if (Input.GetKeyDown(KeyCode.Alpha0)) {
				pickUpData.pickUp = pickUpData.type = "PickUpManRandomUnit";
				PickUpManager.PickUpReward(pickUpData, CharacterManager.GetCharacter(man.gameObject));
			}

		}

	}

	#region HELP FUNCTIONS

	// SetCameraOnObject
	public void SetCameraOnObject (string objectName) {

		// Instantiate adds "(Clone)" to the name, so this lookup finds a copy made on an earlier
		// call. The prefab is loaded and created only when no such copy exists.
		var menuCameras = GameObject.Find("CityIconsRenderCams_Prefab(Clone)");
		if (menuCameras == null) menuCameras = Object.Instantiate(Resources.Load("Prefabs/MenuSetting/CityIconsRenderCams_Prefab")) as GameObject;

		// Debug only feature
		Transform cameraTarget;
		// Names that already contain "_Dummy" are looked up as given. Any other name gets
		// "Camera_Dummy" added, as in "West" to "WestCamera_Dummy".
		if (objectName.Contains("_Dummy")) {
			string name = objectName;
			// GameObject.Find returns null when nothing matches, so reading .transform then throws
			// a NullReferenceException.
			cameraTarget = GameObject.Find(name).transform;
		} else {
			cameraTarget = GameObject.Find(objectName + "Camera_Dummy").transform;
		}

		// The "Overview" preset is applied first so the settings that follow override it.
		CameraManager.UpdateSettings("Overview");
		CameraManager.UpdateSetting("allowInput", true);
		CameraManager.UpdateSetting("target", cameraTarget);
		// The target dummy must carry a Camera component, because its field of view is copied onto
		// the managed camera.
		CameraManager.UpdateSetting("fov", cameraTarget.GetComponent<Camera>().fieldOfView);
		// The interface camera is switched off so the overlay does not cover the view.
		Scripts.interfaceScript.interfaceCamera.enabled = false;
	}

	// CheckForTypingCheats
	public void CheckForTypingCheats () {

		// Checks for any keypress
		if (Input.anyKey) {

			// Input.inputString holds only the characters typed this frame, so the word is built
			// up in catText across frames.
			foreach (char letter in Input.inputString) {

				// Check for the return key to look for assembled words
				if (letter == "\n"[0] || letter == "\r"[0]) {

					// An exact match turns cheats on, clears the mute flag, turns sound effects
					// and music back on, and shows a confirmation dialog.
					if (catText == "xformisthebest") {
						Data.cheats = true;
						Data.muteAllSound = false;
						Data.sfx = true;
						Scripts.audioManager.MuteMusic(false);
						Data.music = true;
						Scripts.audioManager.MuteMusic(false);
						Scripts.audioManager.PlaySFX("Misc/CatHit");
						Debug.Log("[CheatManager] CAT ENABLED!");
						Scripts.interfaceScript.ShowCustomDialog(true, "CHEATS ENABLED!", "ZENNODOR POWER", "Orange");
					}

					// Resets the text and returns ending the word check for this cycle
					catText = string.Empty;

				} else {
					// Continues to add letters if no return is detected
					catText += letter;
				}
			
			}

			// Resets the typed text if the input string of this frame is too long
			if (Input.inputString.Length > 14) catText = string.Empty;

		}

	}

	#endregion

}
