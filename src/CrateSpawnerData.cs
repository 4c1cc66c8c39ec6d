/*
 * Holds the crate spawner's settings and live state, filled from the settings table. Timers count
 * down in place, and the source fields keep the configured values used for resets.
 */
using UnityEngine;

[System.Serializable]
public class CrateSpawnerData
{
    [ReadOnly]
    public float sourceSpawnInterval;

    [Header("Grid Drop vars")]
    [ReadOnly]
    public bool gridDropActive;
    public bool allowGridDrop;
    public float gridDropInterval;
    [ReadOnly]
    public float sourceGridDropInterval;

    [Header("Crazy Crate vars")]
    [ReadOnly]
    public bool crazyCrateActive;
    public bool allowCrazyCrate;
    public float crazyCrateInterval;
    [ReadOnly]
    public float sourceCrazyCrateInterval;
    [ReadOnly]
    public float sourceCrazyCrateDuration;
    [ReadOnly]
    public float sourceCrazyCrateSpawnInterval;

    [Header("Default vars")]
    public float spawnDelay = 12;
    public float spawnInterval = 15;
    /// <summary>
    /// -1 means unlimited: a run is only deducted while the count is above zero, and zero stops
    /// further runs.
    /// </summary>
    public int amountOfGridDrops = -1;
    public int amountOfCrazyCrates = -1;
    public float crazyCrateDuration = 10;
    public float crazyCrateSpawnInterval = 0.2f;
}
