/*
 * Creates and tracks supply crates under a shared holder object. Initialize resets the list, finds
 * or creates the holder and, if the mission specifies a crate setting, attaches a CrateSpawner to
 * that holder. The force and destroy methods pass through to the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrateManager : MonoBehaviour
{
  public static int crateCounter = 0;
  public static List<GameObject> crates = new List<GameObject>();
  public static GameObject crateHolder;
  public static CrateSpawner crateSpawner = null;

  public static void Initialize()
  {
    crateCounter = 0;
    crates = new List<GameObject>();

    GameObject holder = GameObject.Find("_Crates");
    if (holder == null)
    {
      crateHolder = new GameObject("_Crates");
    }
    else
    {
      crateHolder = holder;
    }
    
    // The spawner is added only when the mission's crateSetting is not "None". Otherwise
    // crateSpawner keeps its previous value.
    if (MissionManager.missionData.crateSetting != "None")
    {
      crateHolder.AddComponent<CrateSpawner>().Initialize(MissionManager.missionData.crateSetting);
      crateSpawner = crateHolder.GetComponent<CrateSpawner>();
    }
  }

  public static GameObject AddCrate(Vector3 aPosition)
  {
    // Defaults to a random pickup with a parachute.
    return AddCrate(aPosition, "Random", true);
  }

  public static GameObject AddCrate(Vector3 aPosition, string aPickUp)
  {
    return AddCrate(aPosition, aPickUp, true);
  }

  public static GameObject AddCrate(Vector3 aPosition, string aPickUp, bool aParachute)
  {
    // Returns null before Initialize has created the holder, or after DestroyCrateSpawner has
    // destroyed it.
    if (crateHolder == null) return null;  // Spawner most likely!
    
    crateCounter++;
    GameObject crate = Loader.LoadGameObject("PickUps/Crate_Prefab");
    crate.transform.parent = crateHolder.transform;
    crate.AddComponent<Crate>().Initialize(aPosition, aPickUp, aParachute);
    crates.Add(crate);
    return crate;
  }

  public static void DestroyCrateSpawner()
  {
    if (crateSpawner != null)
    {
      crateSpawner.Destroy();
      // Destroying the holder also destroys every crate parented under it.
      Destroy(crateHolder); // Too far?
    }
  }

  public static void ForceGridDrop()
  {
    Debug.Log("[CrateManager] ForceGridDrop()");
    crateSpawner.ForceGridDrop();
  }

  public static void ForceCrazyCrates()
  {
    Debug.Log("[CrateManager] ForceCrazyCrates()");
    crateSpawner.ForceCrazyCrates();
  }

  /// <summary>
  /// Clears the counter and list without destroying crates.
  /// </summary>
  public static void Reset()
  {
    crateCounter = 0;
    crates = new List<GameObject>();
  }
}
