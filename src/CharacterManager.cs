/*
 * Keeps a static registry of the characters in a scene, either player-controlled men or monsters,
 * each created from config or monster build data. Initialize must run first because AddCharacter
 * reads the holder object it sets up. AddCharacter then builds each character's data, adds a
 * camera when the character is not AI, and attaches the character component. It registers the
 * character in men or monsters and in characters, and parents its object under the holder. The
 * remaining methods loop over men or monsters to switch input and enabling, to reset or destroy
 * characters, and to find characters by object or by distance.
 */
using System.Collections.Generic;
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

static public class CharacterManager{

	#region Types
	public enum Types{
		Man,
		Monster
	}

	public enum Controller{
		User,
		AI
	}
	#endregion

	#region Variables
	/// <summary>
	/// The cap is checked against the holder's child count, not against the list sizes, so any
	/// other object parented under the holder also counts toward it.
	/// </summary>
	public static int maximumAllowedCharacters=250;

	static public GameObject characterHolder;
	static public List<CharacterData> characters=new List<CharacterData>();

	static public List<Man> men=new List<Man>();
	static public List<Monster> monsters=new List<Monster>();
	#endregion

	// Use this for initialization
	static public void Initialize() {
		// Reusing an existing "_Characters" object avoids a second holder when Initialize runs
		// again. The lists are replaced with new empty ones without destroying the characters they
		// held.
		GameObject found=GameObject.Find("_Characters");
		if(found==null){
			characterHolder=new GameObject("_Characters");
		}else{
			characterHolder=found;
		}
		characters=new List<CharacterData>();
		men=new List<Man>();
		monsters=new List<Monster>();
	}
	
	static public bool AddCharacter(string aType,Controller aController,SpawnData aSpawnData){
		// The "None" monster type and false custom flag are read only by the "Monster" branch.
		return AddCharacter(aType,"None",false,aController,aSpawnData);
	}

	/// <summary>
	/// Adds the character.
	/// </summary>
	/// <returns><c>true</c>, if character was added, <c>false</c> otherwise.</returns>
	/// <param name="aType">Type can be "Player1, Player2, Player3, Player4, Monster"</param>
	/// <param name="aMonsterType">a monster type.</param>
	/// <param name="aCustomMonster">If set to <c>true</c> a custom monster.</param>
	static public bool AddCharacter(string aType,string aMonsterType,bool aCustomMonster,Controller aController,SpawnData aSpawnData){

		// The check comes before any object is created, so a full holder returns false with no
		// side effects. For example, with 250 children under the holder the call returns false.
		if(characterHolder.transform.childCount>=maximumAllowedCharacters){
			return false;
		}

		CharacterData characterData=new CharacterData();

		// Any other aType matches neither case, adds nothing and still returns true.
		switch(aType){
		case "Player1":
		case "Player2":
		case "Player3":
		case "Player4":

			ManData manData=new ManData();
			// Fields are filled from the shared "Characters" config entry keyed by aType, such as
			// "Player2".
			manData=GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Characters"].d[aType].d,"",manData) as ManData;

		    // LocalMultiplayer missions take the local upgrade counts; every other mission type
		    // takes the shared ones.
		    manData.healthUpgrades =MissionManager.missionData.type==MissionData.Types.LocalMultiplayer ? GameData.localManHealthUpgrades : GameData.manHealthUpgrades;
			manData.weaponUpgrades =MissionManager.missionData.type==MissionData.Types.LocalMultiplayer ? GameData.localManWeaponUpgrades : GameData.manWeaponUpgrades;
			manData.jetpackUpgrades=MissionManager.missionData.type==MissionData.Types.LocalMultiplayer ? GameData.localManJetpackUpgrades : GameData.manJetpackUpgrades;

			// The number is the men count before adding plus one, so the third man added gets 3.
			// The name joins prefab, controller and number, so prefab "Soldier" with a User
			// controller gives "SoldierUser3".
			manData.player=men.Count+1;
			manData.playerName=manData.prefab+aController.ToString()+manData.player;

			// Create camera 
			if(!manData.AI){
				manData.camera=CameraManager.AddCamera();
				manData.cameraScript=manData.camera.GetComponent<CameraScript>();
			}// Camera
			
			GameObject manObject=Loader.LoadGameObject("Man/"+manData.prefab+"_Prefab");
			
			Man character=manObject.AddComponent<Man>();
			// Initialize runs before characterData is assigned, so character.characterData is
			// still null during it. The code reads controller.playerInput right after, so
			// Initialize is expected to set that controller.
			character.Initialize(manData,aController,aSpawnData);

			men.Add(character);

			characterData.type=Types.Man;
			characterData.name=manData.playerName;
			characterData.camera=manData.camera;
			characterData.man=character;
			characterData.manData=manData;
			characterData.player=character.controller.playerInput;

			characters.Add(characterData);

			character.characterData=characterData;
			
			manObject.transform.parent=characterHolder.transform;
			
			break;
		case "Monster":

			// The built monster object is moved under a new proxy, and the Monster component goes
			// on the proxy. A monster's gameObject is therefore the proxy, and the proxy counts as
			// one child toward the cap.
			GameObject proxy=new GameObject("MonsterProxy");

			MonsterBuildData monsterBuildData=MonsterBuilder.BuildMonster(aMonsterType,aCustomMonster);

			MonsterData monsterData=new MonsterData();
			monsterData.Clone(monsterBuildData.data);
			monsterData.player=monsters.Count+1;
			monsterData.playerName="Monster"+aController.ToString()+monsterData.player;

			// Unlike men, a monster is AI exactly when aController is AI.
			monsterData.AI=aController==Controller.AI ? true : false;

			// Create camera 
			if(!monsterData.AI){
				monsterData.camera=CameraManager.AddCamera();
				monsterData.cameraScript=monsterData.camera.GetComponent<CameraScript>();
			}// Camera

			GameObject monsterObject=monsterBuildData.gameObject;
			monsterObject.transform.ResetToParent(proxy);

			Monster monsterCharacter=proxy.AddComponent<Monster>();
			
			monsterCharacter.Initialize(monsterData,aController,aSpawnData);
			
			monsters.Add(monsterCharacter);

			characterData.type=Types.Monster;
			characterData.name=monsterData.playerName;
			characterData.camera=monsterData.camera;
			characterData.monster=monsterCharacter;
			characterData.monsterData=monsterData;
			characterData.player=monsterCharacter.controller.playerInput;

			characters.Add(characterData);

			monsterCharacter.characterData=characterData;
			
			proxy.transform.parent=characterHolder.transform;

			break;
		}

		return true;
	}

	static public void AllowInputMen(bool aState){
		foreach(Man man in men){
			man.allowInput=aState;
			// A man's vehicle follows the same switch only while it is not destroyed. Once the
			// mission is done, the vehicle is handed an AI controller instead, whatever aState is.
			if(man.manUnitData.isInVehicle){
				if(!man.manUnitData.unit.unitData.destroyed){
					if(MissionManager.missionDone){
						man.manUnitData.unit.AddController(UnitManager.CONTROLLER.AI,null);
					}else{
						man.manUnitData.unit.allowInput=aState;
					}
				}
			}
		}
	}

	static public void AllowInputMonster(bool aState){
		foreach(Monster monster in monsters){
			monster.allowInput=aState;
		}
	}

	static public void EnableMen(bool aState){
		foreach(Man man in men){
			man.enabled=aState;
			man.characterMotor.enabled=aState;
			if(man.manUnitData.isInVehicle){
				// Disable takes the inverse flag, so enabling men re-enables their vehicles.
				man.manUnitData.unit.Disable(!aState);
			}
		}
	}

	static public void EnableMonster(bool aState){
		foreach(Monster monster in monsters){
			monster.enabled=aState;
			monster.characterMotor.enabled=aState;
		}
	}
	
	static public void ResetCharacters(){
		foreach(Man man in men){
			man.Reset();
		}
		foreach(Monster monster in monsters){
			monster.Reset();
		}
	}
	
	static public void DestroyCharacters(){
		foreach(Man man in men){
			man.Destroy();
		}
		men.Clear();
		foreach(Monster monster in monsters){
			monster.Destroy();
		}
		monsters.Clear();
	}

	/// <summary>
	/// First only the man whose number matches is enabled. Passing -1 then turns every man back on.
	/// </summary>
	static public void DisableAllManDebugExcept(int aPlayer){
		foreach(Man man in men){
			if(man.manData.player==aPlayer){
				man.enabled=true;
			}
			else{
				man.enabled=false;
			}
		}
		if(aPlayer==-1){
			foreach(Man man in men){
				man.enabled=true;
			}
		}
	}

	static public void UpdatePlayerInput(Rewired.Player aPlayer){
		foreach(Man man in men){
			if(man.controller.playerInput==aPlayer && man.manUnitData.isInVehicle){
				// Zeppelin and Jetfighter share the "Planes" mapping; any other vehicle type maps
				// to its name with "s" appended.
				if(man.manUnitData.type=="Zeppelin" || man.manUnitData.type=="Jetfighter"){
					InputManager.SetManUnitMapping(aPlayer,"Planes",true);
				}else{
					InputManager.SetManUnitMapping(aPlayer,man.manUnitData.type+"s",true);
				}
			}
		}
	}

	static public bool IsMan(GameObject anObject){
		bool found=false;
		foreach(Man man in men){
			if(man.gameObject==anObject){
				found=true;
				break;
			}
		}
		return found;
	}
	
	static public GameObject GetClosestCharacter(Vector3 aPosition){
		return null;
	}

	/// <summary>
	/// Gets the closest man.
	/// </summary>
	/// <returns>The closest man.</returns>
	/// <param name="aPosition">A position.</param>
	static public Man GetClosestMan(Vector3 aPosition){

		// Squared distance gives the same ordering without a square root. With <=, a tie goes to
		// the later man in the list. An empty list returns null.
		float distance=Mathf.Infinity;
		float closestDistance=Mathf.Infinity;

		Man closestMan=null;
		foreach(Man man in men) {
			// Destroyed Unity objects compare equal to null, so stale entries are skipped.
			if(man==null){
				continue;
			}

			distance=(man.transform.position-aPosition).sqrMagnitude;

			if(distance<=closestDistance){
				closestMan=man;
				closestDistance=distance;
			}
		}

		return closestMan;
	}

	static public Monster GetClosestMonster(Vector3 aPosition){
		
		float distance=Mathf.Infinity;
		float closestDistance=Mathf.Infinity;
		
		Monster closestMonster=null;
		foreach(Monster monster in monsters) {
			// Unlike GetClosestMan, entries are not null-checked here.
			distance=(monster.transform.position-aPosition).sqrMagnitude;
			if(distance<=closestDistance){
				closestMonster=monster;
				closestDistance=distance;
			}
		}
		
		return closestMonster;
	}

	static public List<GameObject> GetCharacterTypesAsGameObjects(Types aType){

		List<GameObject> result=new List<GameObject>();

		switch(aType){
			case Types.Man:
				foreach(Man man in men){
					result.Add(man.gameObject);
				}
				break;
			case Types.Monster:
				foreach(Monster monster in monsters){
					result.Add(monster.gameObject);
				}
				break;
		}

		
		return result;
	}

	static public CharacterData GetCharacter(GameObject aGameObject){
		// The first entry whose man or monster object matches is returned; null means no match.
		foreach(CharacterData characterData in characters){
			if(characterData.man!=null && characterData.man.gameObject==aGameObject){
				return characterData;
			}else if(characterData.monster!=null && characterData.monster.gameObject==aGameObject){
				return characterData;
			}
		}
		return null;
	}

	static public void DisableCollisionWithMonsters(Collider aSourceCollider){
		Collider objectCollider;
		
		foreach(Monster monster in monsters){
			// Each monster's CharacterController, on the proxy object, is used as its collider.
			objectCollider=monster.gameObject.GetComponent<CharacterController>();
			Physics.IgnoreCollision(aSourceCollider,objectCollider);
		}
	}

}
