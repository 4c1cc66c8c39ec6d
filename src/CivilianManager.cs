/*
 * Keeps a static registry of live civilians and spawns them. AddCivilian caps the count by
 * removing the oldest, builds per-type data, and places a pooled proxy under a holder object. The
 * civilians list is the shared state: Civilian.DestroyCivilian removes entries, and the query
 * methods scan it. Initialize must set civilianHolder before AddCivilian parents anything to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CivilianManager
{
  public static int civilianCounter = 0;
  public static int maxCivilians = 100;
  public static List<GameObject> civilians = new List<GameObject>();
  public static GameObject civilianHolder;
  public static bool bloodRain = false;

  public static void Initialize()
  {
    GameObject holder = GameObject.Find("_Civilians");
    if (holder == null)
    {
      civilianHolder = new GameObject("_Civilians");
    }
    else
    {
      civilianHolder = holder;
    }
  }

  public static GameObject AddCivilian(string aType, Vector3 aPosition, Vector3 aDirection)
  {
    // Remove oldest civilian if we have too many active
    if (civilians.Count == maxCivilians)
    {
      GameObject civilian = civilians[0];
      // Looks up the Default subclass, the concrete Civilian component on the proxy prefab.
      Civilian civilianComponent = civilian.GetComponent<Default>();
      civilianComponent.DestroyCivilian(false, null, false);
    }

    civilianCounter++;
    CivilianData civilianData = new CivilianData();
    // Builds this civilian's data from the shared "Civilians" entry named aType.
    civilianData = Data.Shared["Civilians"].d[aType].d.ParseDictionaryToClass(aType, civilianData) as CivilianData;
    GameObject civilianProxy = PoolManager.GetObjectFromPool("Civilians/", "CivilianProxy", true);
    Civilian civilianScriptComponent = civilianProxy.GetComponent<Default>();
    civilianScriptComponent.Initialize(civilianData, aPosition, aDirection);
    civilians.Add(civilianProxy);
    civilianProxy.transform.parent = civilianHolder.transform;
    
    return civilianProxy;
  }

  public static void SetCiviliansActive(bool aBool)
  {
    Civilian civilian = null;
    foreach (GameObject c in civilians)
    {
      civilian = c.GetComponent<Civilian>();
      civilian.SetCivilianActive(aBool);
    }
  }

  public static void SpawnCivilianFromBuilding(Vector3 aPosition, Bounds aBounds)
  {
    SpawnCivilianFromBuilding(aPosition, aBounds, false);
  }
  
  public static void SpawnCivilianFromBuilding(Vector3 aPosition, Bounds aBounds, bool aBool)
  {
    // Picks which pair of faces the civilian appears beside: true puts it beyond an X face, false
    // beyond a Z face.
    bool rollDice = Convert.ToBoolean(UnityEngine.Random.Range(0, 2));
    // Range(0,2) gives 0 or 1, so this is -1 or +1 and picks the side.
    float direction = (UnityEngine.Random.Range(0, 2)) * 2 - 1;
    float direction2 = (UnityEngine.Random.Range(0, 2)) * 2 - 1;
    float randomPositionX;
    float randomPositionY;
    float randomPositionZ;
    
    if (rollDice)
    {
      // The spawn sits 1.5 units outside the chosen face and at a random spot along the other
      // axis. For example, with extents (4,6,3), direction -1 and direction2 +1, x is -5.5 and z
      // is between 0 and 3.
      randomPositionX = (aBounds.extents.x + 1.5f) * direction;
      randomPositionZ = UnityEngine.Random.Range(0.0f, aBounds.extents.z) * direction2;
    }
    else
    {
      randomPositionX = UnityEngine.Random.Range(0.0f, aBounds.extents.x) * direction;
      randomPositionZ = (aBounds.extents.z + 1.5f) * direction2;
    }
    
    // Height runs from just above the building position up to the vertical extent.
    randomPositionY = UnityEngine.Random.Range(aPosition.y + 1.0f, aBounds.extents.y);
    Vector3 randomPosition = new Vector3(randomPositionX, randomPositionY, randomPositionZ);
    Vector3 spawnPoint = aPosition + randomPosition;
    // The run direction points horizontally away from the building centre, so civilians flee
    // outward.
    Vector3 civilianDirection = spawnPoint - aPosition;
    civilianDirection.y = 0.0f;
    civilianDirection.Normalize();
    // Civilian types are named Civilian1 to Civilian9.
    AddCivilian("Civilian" + UnityEngine.Random.Range(1, 10), spawnPoint, civilianDirection);
  }

  public static GameObject GetClosestCivilian(Vector3 aPosition)
  {
    return GetClosestCivilian(aPosition, new List<GameObject>());
  }
  
  public static GameObject GetClosestCivilian(Vector3 aPosition, List<GameObject> aExclusionList)
  {
    // Comparison is on squared distance, so only civilians within 10000 units can be found.
    // Because of <=, a later civilian wins a tie.
    float distance = 100000000f;
    float newDistance;
    GameObject returnValue = null;

    foreach (GameObject civilian in civilians)
    {
      if (aExclusionList.IndexOf(civilian) != -1) continue;
      if (civilian == null) continue; // Should never happen!

      newDistance = (civilian.transform.position - aPosition).sqrMagnitude;
      if (newDistance <= distance)
      {
        distance = newDistance;
        returnValue = civilian;
      }
    }

    return returnValue;
  }

  public static List<GameObject> GetCiviliansByRadius(Vector3 aPosition)
  {
    return GetCiviliansByRadius(aPosition, new List<GameObject>(), 10.0f);
  }
  
  public static List<GameObject> GetCiviliansByRadius(Vector3 aPosition, List<GameObject> aExclusionList, float aRadius)
  {
    List<GameObject> returnValue = new List<GameObject>();
    float newDistance;
    
    foreach (GameObject civilian in civilians)
    {
      if (aExclusionList.IndexOf(civilian) != -1) continue;

      // Uses true distance, so aRadius is in world units. The default overload uses 10.
      newDistance = (civilian.transform.position - aPosition).magnitude;
      if (newDistance <= aRadius)
      {
        returnValue.Add(civilian);
      }
    }
    
    return returnValue;
  }

  public static GameObject GetCivilianByRadius(Vector3 aPosition, float aRadius)
  {
    return GetCivilianByRadius(aPosition, new List<GameObject>(), aRadius);
  }

  public static GameObject GetCivilianByRadius(Vector3 aPosition)
  {
    return GetCivilianByRadius(aPosition, new List<GameObject>(), 10.0f);
  }

  /// <summary>
  /// Returns the first civilian in list order within the radius, not the closest one, or null if
  /// none is close enough.
  /// </summary>
  public static GameObject GetCivilianByRadius(Vector3 aPosition, List<GameObject> aExclusionList, float aRadius)
  {
    float newDistance;
    foreach (GameObject civilian in civilians)
    {
      if (aExclusionList.IndexOf(civilian) != -1) continue;

      newDistance = (civilian.transform.position - aPosition).magnitude;
      if (newDistance <= aRadius)
      {
        return civilian;
      }
    }
    return null;
  }

  /// <summary>
  /// Clears bookkeeping only. Objects in the old list are left as they are.
  /// </summary>
  public static void Reset()
  {
    civilianCounter = 0;
    civilians = new List<GameObject>();
  } 
}
