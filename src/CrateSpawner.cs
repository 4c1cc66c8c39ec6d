/*
 * Runs timed crate drops for a mission from a named settings entry. A regular spawner cycles
 * through ten placed dummy positions, crazy crates spawns crates rapidly for a set duration, and a
 * grid drop rains a 10 by 10 grid of crates over the middle of the ground. Initialize must run
 * first: it loads spawnData and records the starting timer values that the end methods restore.
 * Both special modes count down only while a mission is active, and the start delay holds every
 * timer until it has elapsed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateSpawner : MonoBehaviour
{
    public CrateSpawnerData spawnData;
    public int crates;

    float deltaTime;
    /// <summary>
    /// Queue of dummy indices 1 to 10; SpawnCrate takes the front and moves it to the back, so
    /// positions are used round-robin.
    /// </summary>
    List<int> spawnPositions;
    /// <summary>
    /// Pending positions for the current grid drop, filled by StartGridDrop and used up one crate
    /// at a time.
    /// </summary>
    List<Vector3> crateGridPositions;
    /// <summary>
    /// Frame counter during a grid drop; a crate drops on every second frame.
    /// </summary>
    int counter;

    bool sourceAllowGridDrop;
    bool gridDropOverride;

    bool sourceAllowCrazyCrates;
    bool crazyCratesOverride;

    public void Initialize(string aSetting)
    {
        spawnData = new CrateSpawnerData();
        // Reads the aSetting entry of the shared CrateSettings table into spawnData's fields.
        spawnData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["CrateSettings"].d[aSetting].d, aSetting, spawnData) as CrateSpawnerData;

        spawnPositions = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        // Keeps the configured values so each countdown can be reset after it fires or a mode
        // ends.
        spawnData.sourceSpawnInterval = spawnData.spawnInterval;
        spawnData.sourceGridDropInterval = spawnData.gridDropInterval;
        spawnData.sourceCrazyCrateInterval = spawnData.crazyCrateInterval;
        spawnData.sourceCrazyCrateDuration = spawnData.crazyCrateDuration;
        spawnData.sourceCrazyCrateSpawnInterval = spawnData.crazyCrateSpawnInterval;
    }

    void Update()
    {
        if (Data.pause) { return; }

        deltaTime = Time.deltaTime;

        // Spawn
        if (spawnData.spawnDelay > 0)
        {
            spawnData.spawnDelay -= deltaTime;
            // Returning here holds every other timer, so no crazy crates or grid drop can start
            // during the delay.
            return;
        }

        spawnData.spawnInterval -= deltaTime;
        if (spawnData.spawnInterval <= 0)
        {
            SpawnCrate();
            spawnData.spawnInterval = spawnData.sourceSpawnInterval;
        }

        // Crazy Crates
        bool amountOfCratesValid = true;
        // Zero means no runs remain; the default -1 passes this check and is never decremented, so
        // it sets no limit.
        if (spawnData.amountOfCrazyCrates == 0) { amountOfCratesValid = false; }

        if (MissionManager.missionActive && spawnData.allowCrazyCrate == true && spawnData.crazyCrateActive == false && amountOfCratesValid == true)
        {
            spawnData.crazyCrateInterval -= deltaTime;
            if (spawnData.crazyCrateInterval <= 0)
            {
                StartCrazyCrates();
            }
        }
        else if (spawnData.crazyCrateActive == true)
        {
            // duration
            spawnData.crazyCrateDuration -= deltaTime;
            // spawn crate
            if (spawnData.crazyCrateDuration <= 0)
            {
                EndCrazyCrates();
            }
            else
            {
                spawnData.crazyCrateSpawnInterval -= deltaTime;
                if (spawnData.crazyCrateSpawnInterval <= 0)
                {
                    SpawnCrate();
                    spawnData.crazyCrateSpawnInterval = spawnData.sourceCrazyCrateSpawnInterval;
                }
            }
        }

        // Grid Drop
        amountOfCratesValid = true;
        if (spawnData.amountOfGridDrops == 0) { amountOfCratesValid = false; }

        // Same rule as crazy crates: the countdown runs only while a mission is active, drops
        // remain and no drop is in progress.
        if (MissionManager.missionActive && spawnData.allowGridDrop == true && spawnData.gridDropActive == false && amountOfCratesValid == true)
        {
            spawnData.gridDropInterval -= deltaTime;
            if (spawnData.gridDropInterval <= 0)
            {
                StartGridDrop();
            }
        }
        else if (spawnData.gridDropActive == true)
        {
            // spawn grid
            counter++;
            // Every second frame one grid position is picked at random, a crate is dropped there
            // and the position removed, so 100 positions take about 200 frames.
            if (crateGridPositions.Count > 0 && counter % 2 == 0)
            {
                Vector3 position = crateGridPositions[Random.Range(0, crateGridPositions.Count - 1)];
                CrateManager.AddCrate(position, "RandomManPickup");
                crateGridPositions.Remove(position);
            }
            else if (crateGridPositions.Count == 0)
            {
                EndGridDrop();
            }
        }

        crates = this.transform.childCount;
    }

    public void ForceCrazyCrates()
    {
        // Ending first resets the timers, so the forced run gets a full duration.
        if (spawnData.crazyCrateActive) { EndCrazyCrates(); }
        // With the override set, StartCrazyCrates does not use up one of the limited runs.
        crazyCratesOverride = true;
        StartCrazyCrates();
    }

    public void StartCrazyCrates()
    {
        spawnData.crazyCrateActive = true;

        if (crazyCratesOverride == false && spawnData.amountOfCrazyCrates > 0) { spawnData.amountOfCrazyCrates--; }

        // Shows the announcement on the first man's panel, so at least one man must exist.
        Man man = CharacterManager.men[0];
        man.characterData.viewPortPanel.PickUp("PickUpParachuteFrenzy", 0);
    }

    public void EndCrazyCrates()
    {
        spawnData.crazyCrateActive = false;
        spawnData.crazyCrateInterval = spawnData.sourceCrazyCrateInterval;
        spawnData.crazyCrateDuration = spawnData.sourceCrazyCrateDuration;
        spawnData.crazyCrateSpawnInterval = spawnData.sourceCrazyCrateSpawnInterval;
        spawnData.crazyCrateDuration = spawnData.sourceCrazyCrateDuration;
    }

    public void ForceGridDrop()
    {
        if (spawnData.gridDropActive) { EndGridDrop(); }
        gridDropOverride = true;
        StartGridDrop();
    }

    public void StartGridDrop()
    {
        spawnData.gridDropActive = true;

        if (gridDropOverride == false && spawnData.amountOfGridDrops > 0) { spawnData.amountOfGridDrops--; }

        crateGridPositions = new List<Vector3>();
        counter = 0;

        Bounds bounds = GameObject.Find("WorldGround1").GetComponent<Renderer>().bounds;

        // cap to world boundaries

        float width = bounds.size.x;
        float height = bounds.size.z;

        // Expanding by minus half the size halves the width and depth around the same centre; a
        // ground 200 wide becomes 100.
        bounds.Expand(new Vector3(-width * 0.5f, 0, -height * 0.5f));

        width = bounds.size.x;
        height = bounds.size.z;

        // For that 100-wide area the origin is the centre minus 50 and the spacing is 100 / 9 ≈
        // 11.1, so the ten columns reach both edges.
        Vector3 origin = bounds.center - new Vector3(width * 0.5f, 0, height * 0.5f);
        float spacingX = width / 9f;
        float spacingZ = height / 9f;

        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                Vector3 pos = origin + new Vector3(spacingX * i, 0, spacingZ * j);
                crateGridPositions.Add(pos);
            }
        }

        Man man = CharacterManager.men[0];
        man.characterData.viewPortPanel.PickUp("PickUpParachuteGrid", 0);
    }

    public void EndGridDrop()
    {
        spawnData.gridDropActive = false;
        spawnData.gridDropInterval = spawnData.sourceGridDropInterval;
    }

    void SpawnCrate()
    {
        int spawnPos = spawnPositions[0];

        spawnPositions.Remove(spawnPos);
        spawnPositions.Add(spawnPos);

        GameObject dummy = GameObject.Find("Crate" + spawnPos + "_Dummy");

        // A missing dummy skips this spawn, but the rotation above has already advanced.
        if (dummy != null)
        {
            CrateManager.AddCrate(dummy.transform.position, "RandomManPickup");
        }
    }

    public void Destroy()
    {
        Destroy(this);
    }
}
