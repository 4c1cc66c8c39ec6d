using UnityEngine;

[System.Serializable]
public class SpawnData
{
    public GameObject gameObject;
    public Vector3 position;
    public Vector3 offset;
    public Quaternion rotation;
    /// <summary>
    /// The holder is read when the object is built. If it is null, the position falls back to the
    /// origin.
    /// </summary>
    public SpawnData()
    {
        this.gameObject = SpawnerManager.spawnerHolder;
        this.position = SpawnerManager.spawnerHolder != null ? SpawnerManager.spawnerHolder.transform.position : Vector3.zero;
        this.offset = Vector3.zero;
        this.rotation = Quaternion.identity;
    }
}

[System.Serializable]
public class SpawnerData
{
    public SpawnerManager.TYPES type;
    public bool unlimitedAmount = false;
    public bool inRange = false;
    [HideInInspector]
    public string entry = "None";
    public string subType = "EnemySuit";
    public float interval = 1f;
    [HideInInspector]
    public float intervalTimer = 1f;
    public int amount = 1;
    public float range = 30f;
    public Vector2 minMaxOffset = new Vector2(0, 0);
    public SpawnerManager.ROTATION rotation = SpawnerManager.ROTATION.GameObject;
}

/// <summary>
/// Static home of the spawn points. Initialize must run before SpawnData objects are built, since
/// they read spawnerHolder.
/// </summary>
public static class SpawnerManager
{
    public static GameObject spawnerHolder;

    public enum TYPES
    {
        Man,
        Monster,
        Unit,
        Civilian,
        Minion,
        Crate,
        PickUp
    }

    /// <summary>
    /// GameObject keeps the spawn object's rotation, Random turns to a random heading, Identity
    /// faces along the world axes.
    /// </summary>
    public enum ROTATION
    {
        GameObject,
        Random,
        Identity
    }

    public static void Initialize()
    {
        GameObject holder = GameObject.Find("_Spawners");
        if (holder == null) spawnerHolder = new GameObject("_Spawners");
        else spawnerHolder = holder;
    }

    /// <summary>
    /// Spawn data at an existing object: its position and rotation. Without an object the defaults
    /// stay (the holder, its position, no rotation). A spawner also moves the spot by a random
    /// offset on the ground plane, between minMaxOffset.x and minMaxOffset.y away, and applies its
    /// rotation setting.
    /// </summary>
    public static SpawnData GetExistingSpawnData(SpawnerData aSpawnerData, GameObject aGameObject)
    {
        SpawnData spawnData = new SpawnData();
        if (aGameObject != null)
        {
            spawnData.gameObject = aGameObject;
            spawnData.position = aGameObject.transform.position;
            spawnData.rotation = aGameObject.transform.rotation;
        }

        if (aSpawnerData != null)
        {
            Vector2 offset = Random.insideUnitCircle.normalized * Random.Range(aSpawnerData.minMaxOffset.x, aSpawnerData.minMaxOffset.y);
            spawnData.offset = new Vector3(offset.x, 0, offset.y);
            spawnData.position += spawnData.offset;

            if (aSpawnerData.rotation == ROTATION.Random)
            {
                spawnData.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
            }
            else if (aSpawnerData.rotation == ROTATION.Identity)
            {
                spawnData.rotation = Quaternion.identity;
            }
        }

        return spawnData;
    }
}
