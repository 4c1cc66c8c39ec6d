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
