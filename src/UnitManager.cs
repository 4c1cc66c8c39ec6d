/*
 * Static registry and helpers for units. Initialize or Reset clears the counter and the units
 * list, and Initialize also finds or creates the "_Units" holder and reads the type names from the
 * shared "Units" table. PlantFlag and AddUnitAllowed test a raycast hit before placement and show
 * a status message on the source character when asked. AddUnit builds and registers a unit, and
 * the search helpers scan the units list or a monster's renderers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitManager
{
	public static GameObject unitHolder;
	public static List<string> availableUnits;
	public static int unitCounter = 0;
	public static List<GameObject> units = new List<GameObject>();
	public static int vehicleLayer = LayerMask.NameToLayer("Units");
	public static bool rapidFire = true;
	public static float rapidFireMultiplier = 0.1f;

	public static void Initialize()
	{
		UnitManager.unitCounter = 0;
		UnitManager.units = new List<GameObject>();
		GameObject gameObject = GameObject.Find("_Units");
		if(gameObject == null) {
			UnitManager.unitHolder = new GameObject("_Units");
		} else {
			UnitManager.unitHolder = gameObject;
		}
		UnitManager.availableUnits = new List<string>();
		foreach(String name in Data.Shared["Units"].d.Keys) {
			UnitManager.availableUnits.Add(name);
		}
	}

	public static bool PlantFlag(RaycastHit aHitdata, Vector3 anImpactNormal, GameObject aSourceObject, bool aShowMessage)
	{
		// Each test runs only while safe is still true, so the message names the first failed
		// rule; a layer 4 hit 5 units away reports the water text.
		bool safe = true;
		string statusMessage = "SafeToPlaceFlagText";
		int hitLayer = aHitdata.collider.gameObject.layer;
		if(safe && hitLayer == 4) {
			safe = false;
			statusMessage = "YouCannotPlantFlagOnWaterText";
		}
		// The source position takes the hit point's height before measuring, so only horizontal
		// distance counts against the 3.0 limit.
		float distance = Vector3.Distance(aHitdata.point, aSourceObject.transform.position.SetY(aHitdata.point.y));
		if(safe && distance > 3.0f) {
			safe = false;
			statusMessage = "YouCannotPlantFlagThatFarAwayText";
		}
		if(!safe && aShowMessage) {
			CharacterManager.GetCharacter(aSourceObject).viewPortPanel.ShowStatus(statusMessage);
		}
		return safe;
	}

	public static bool AddUnitAllowed(RaycastHit aHitdata, string aType, Vector3 anImpactNormal, GameObject aSourceObject, bool aShowMessage)
	{
		if(aType == "None") {
			return false;
		}
		Dictionary<string, DicEntry> d = Data.Shared["Units"].d[aType].d;
		bool safe = true;
		string statusMessage = "SafeToPlaceUnitsText";
		// Hit points lower than -0.035 count as under water.
		if(aHitdata.point.y < -0.035f) {
			safe = false;
			statusMessage = "YouCannotBuildUnderWaterText";
		}
		// Only RedBarrel prefabs may be placed on top of another unit.
		if(LayerMask.LayerToName(aHitdata.collider.gameObject.layer) == "Units" && d["prefab"].s != "RedBarrel" && safe) {
			safe = false;
			statusMessage = "YouCannotBuildOnAnotherUnitText";
		}
		Vector3 hitPoint = aHitdata.point;
		// SupplyDrop keeps its own radius, while other types use at least 2.5, so a radius of 1
		// becomes 2.5 and 4 stays 4.
		float radius = aType == "SupplyDrop" ? d["radius"].f : Mathf.Max(2.5f, d["radius"].f);
		float dist = Vector3.Distance(aSourceObject.transform.position, hitPoint);
		if(dist <= radius && safe) {
			safe = false;
			statusMessage = "YouCannotBuildSoCloseToYourselfText";
		} else if(safe) {
			// Any registered unit within that radius of the hit point blocks placement; destroyed
			// entries are skipped.
			foreach(GameObject unit in UnitManager.units) {
				if(unit == null) {
					continue;
				}
				dist = Vector3.Distance(unit.transform.position, hitPoint);
				if(dist <= radius) {
					safe = false;
					statusMessage = "ThisUnitWontFitText";
					break;
				}
			}
		}
		// Boat, HeavyBoat and Watermine need a collider whose name contains "Water"; this test
		// runs whatever the earlier results were.
		if(aType == "Boat" || aType == "HeavyBoat" || aType == "Watermine") {
			if(aHitdata.collider.name.IndexOf("Water") == -1) {
				safe = false;
				statusMessage = "ThisUnitMustBeBuildOnWaterText";
			}
		} else if(safe) {
			if(aHitdata.collider.gameObject.layer == 4 && aType != "TNT") {
				safe = false;
				statusMessage = "ThisUnitCannotBeBuildOnWaterText";
			} else if(d["prefab"].s != "Mine" && d["prefab"].s != "TNT" ) {
				// A tilt of 0.1 degrees or more from straight up, or a hit on layer 14, is
				// rejected; Mine and TNT prefabs skip this floor test.
				float angle = Vector3.Angle(anImpactNormal, new Vector3(0.0f, 1.0f, 0.0f));
				if(angle >= 0.1f || aHitdata.collider.gameObject.layer == 14) {
					safe = false;
					statusMessage = "ThisUnitMustBeBuildOnAFloorText";
				}
			}
		}
		if(!safe && aShowMessage) {
			CharacterManager.GetCharacter(aSourceObject).viewPortPanel.ShowStatus(statusMessage);
		}
		return safe;
	}

	public static GameObject AddUnit(string aType, UnitSpawnData anUnitSpawnData, GameObject anOwner)
	{
		// The counter grows on each call and is cleared only by Initialize or Reset.
		UnitManager.unitCounter++;
		GameObject unitGameObject = null;
		UnitData unitData = new UnitData();
		unitData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Units"].d[aType].d, aType, unitData) as UnitData;
		unitData.owner = anOwner;
		unitGameObject = Loader.LoadGameObject("Units/" + unitData.prefab + "_Prefab");
		// The type name from the table is resolved by reflection and must name a Unit subclass;
		// the new unit starts under the AI controller.
		Unit unit = unitGameObject.AddComponent(Type.GetType(unitData.type)) as Unit;
		unit.Initialize(unitData, anUnitSpawnData, UnitManager.CONTROLLER.AI);
		units.Add(unitGameObject);
		return unitGameObject;
	}

	public static UnitSpawnData GetUnitSpawnData(Ray aRay, RaycastHit aRayCastHit)
	{
		return new UnitSpawnData {sourcePosition = aRay.origin, position = aRayCastHit.point, lookAtDirection = aRay.direction, impactNormal = aRayCastHit.normal, parent = aRayCastHit.collider.gameObject};
	}

	public static void SetupUnitCollisionRouter(GameObject aPrefab)
	{
		// The router name keeps the prefab name up to its first underscore, so "Tank_Prefab" gives
		// "TankCollisionRouter".
		GameObject gameObject = new GameObject(aPrefab.name.Split(new char[] {
				'_'
			})[0] + "CollisionRouter");
		gameObject.AddComponent<UnitCollisionRouter>().Initialize(aPrefab);
	}

	public static GameObject GetMainTarget()
	{
		GameObject result = null;
		result = GameObject.Find("MonsterProxy");
		return result;
	}

	public static GameObject GetBodyPartAsTarget(GameObject aGameObject)
	{
		if(aGameObject == null) {
			return null;
		}
		Transform[] componentsInChildren = aGameObject.GetComponentsInChildren <Transform>();
		List<GameObject> list = new List<GameObject>();
		foreach(Transform transform in componentsInChildren) {
			MeshRenderer component = transform.gameObject.GetComponent<MeshRenderer>();
			if(component != null && component.enabled) {
				list.Add(transform.gameObject);
			}
		}
		// The integer overload of Random.Range excludes its upper bound, so every enabled part can
		// be picked; with no enabled renderers the list is empty and indexing fails.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static GameObject GetNearestBodyPart(GameObject aMonsterObject, Vector3 aPosition)
	{
		if(aMonsterObject == null) {
			return null;
		}
		MeshRenderer[] componentsInChildren = aMonsterObject.GetComponentsInChildren<MeshRenderer>();
		float num = float.PositiveInfinity;
		float num2;
		GameObject gameObject = null;
		foreach(MeshRenderer meshRenderer in componentsInChildren) {
			if(!meshRenderer.enabled) {
				continue;
			}
			num2 = (meshRenderer.transform.position - aPosition).sqrMagnitude;
			// Squared distance keeps the same order without a square root, and with <= a tie goes
			// to the later renderer.
			if(num2 <= num) {
				num = num2;
				gameObject = meshRenderer.gameObject;
			}
		}
		return gameObject;
	}

	public static GameObject GetClosestUnit(Vector3 aPosition)
	{
		// Empty lists mean no exclusions and no filter by specification.
		return GetClosestUnit(aPosition, new List<GameObject>(), new List<UnitData.Specifications>());
	}

	public static GameObject GetClosestUnit(Vector3 aPosition, List<GameObject> aExclusionList, List<UnitData.Specifications> aSpecifications)
	{
		float num = float.PositiveInfinity;
		float num2;
		GameObject gameObject = null;
		Unit component;
		foreach(GameObject item in units) {
			if(aExclusionList.IndexOf(item) != -1) {
				continue;
			}
			if(item == null) {
				continue;
			}
			// An empty specification list accepts every type.
			if(aSpecifications.Count > 0) {
				component = item.GetComponent<Unit>();
				if(!aSpecifications.Contains(component.unitData.specification)) {
					continue;
				}
			}
			num2 = (item.transform.position - aPosition).sqrMagnitude;
			if(num2 <= num) {
				num = num2;
				gameObject = item;
			}
		}
		return gameObject;
	}

	public static void SetUnitsActive(bool aBool)
	{
		Unit unit = null;
		foreach(GameObject item in UnitManager.units) {
			if(item == null) {
				continue;
			}
			unit = item.GetComponent<Unit>();
			unit.SetUnitActive(aBool);
		}
	}

	/// <summary>
	/// Only the counter and the list are cleared; the holder and availableUnits stay as they are.
	/// </summary>
	public static void Reset()
	{
		UnitManager.unitCounter = 0;
		UnitManager.units = new List<GameObject>();
	}

	public enum CONTROLLER
	{
		Empty,
		User,
		AI
	}

	public enum TYPES
	{
		Unkown,
		Helicopter,
		JetFighter,
		Zeppelin,
		Turret,
		Tank,
		Misc
	}
}
