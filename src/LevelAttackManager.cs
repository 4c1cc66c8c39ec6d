/*
 * Builds the level attacks for the current mission and owns the list they live in. Initialize
 * finds or creates the _LevelAttacks holder and creates one attack per configured key for man or
 * monster missions. It adds a LevelAttackSpawner only when at least one attack exists. The spawner
 * shares this same list, so the Call methods can start an attack on demand by adding a
 * pre-launched, deactivated, manually flagged entry that the spawner then ticks.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LevelAttackManager 
{
    public static LevelAttackSpawner attackSpawner;
    public static GameObject attackHolder = null;

    // Source
    public static List<LevelAttackData> availableAttacks;


	public static void Initialize()
    {
        GameObject existingHolder = GameObject.Find("_LevelAttacks");
        if (existingHolder == null) {
            attackHolder = new GameObject("_LevelAttacks");
        }
        else {
            attackHolder = existingHolder;
        }

        availableAttacks = new List<LevelAttackData>();

        if(MissionManager.missionData.type == MissionData.Types.Man)
        {
            AddManAttacks();
        }
        else if(MissionManager.missionData.type == MissionData.Types.Monster)
        {
            AddMonsterAttacks();
        }
        else if(MissionManager.missionData.type == MissionData.Types.LocalMultiplayer)
        {
            // Multiplayer has no level attacks!
        }        

        // Local multiplayer, and any mission type not handled above, leaves the list empty, so no
        // spawner is added here.
        if(availableAttacks.Count > 0) AddAttackSpawner();
    }  

    private static void AddMonsterAttacks()
    {
        LevelAttackData data;
        foreach(string ability in MissionManager.missionData.monsterMission.attackSetting) 
        {
            // Example: "AirstrikeLite" drops its last four characters to become "Airstrike", so
            // the class is LevelAttackAirstrike while its settings are still read under the full
            // key.
            string typeKey = ability.Contains("Lite") ? ability.Substring(0, ability.Length -4) : ability; // To skip the 'Lite' part
            data = System.Activator.CreateInstance(System.Type.GetType("LevelAttack" + typeKey)) as LevelAttackData;                
            data = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["LevelAttackSettings"].d[ability].d, ability, data) as LevelAttackData;
            data.key = ability;
            // Initialize must follow parsing, since it copies the parsed timers into the source
            // fields that Reset restores.
            data.Initialize();
            availableAttacks.Add(data);                
        }
    }

    private static void AddManAttacks()
    {
        LevelAttackData data;
        foreach(string ability in MissionManager.missionData.manMission.attackSetting) 
        {
            string typeKey = ability.Contains("Lite") ? ability.Substring(0, ability.Length -4) : ability; // To skip the 'Lite' part
            data = System.Activator.CreateInstance(System.Type.GetType("LevelAttack" + typeKey)) as LevelAttackData;                
            data = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["LevelAttackSettings"].d[ability].d, ability, data) as LevelAttackData;
            data.key = ability;
            data.Initialize();
            availableAttacks.Add(data);                
        }
    }

    private static void AddAttackSpawner()
    {
        attackHolder.AddComponent<LevelAttackSpawner>().Initialize();        
        // The spawner's Initialize points its list at availableAttacks itself, which is how later
        // additions reach it.
        attackSpawner = attackHolder.GetComponent<LevelAttackSpawner>();
    }


    // Manual calls

    /// <summary>
    /// CallAirstrike
    /// By calling this method the LevelAttackManager will direct the request to the LevelAttackSpawner
    /// and add an airstrike attack to it to be picked up by the main update function.
    /// </summary>        
    public static void CallAirstrike(Vector3 aPosition)
    {
        if(attackSpawner == null) AddAttackSpawner();

        LevelAttackAirstrike data = new LevelAttackAirstrike();
        data.key = "Airstrike";
        data.Initialize();
        // The offset has to be set before GetTargetPositions, which spreads the bombs along it.
        // Warning is skipped, so the given position is used instead of a monster.
        data.GetTargetOffset();
        data.targetPosition = aPosition;   
        data.GetTargetPositions();
        // Here LaunchAttack only enables UpdateSpecifics. With state Deactivated the base switch
        // does nothing, and calledManually makes the spawner tick the attack even when it is
        // inactive.
        data.LaunchAttack();
        data.state = LevelAttackData.States.Deactivated;
        data.calledManually = true;
        availableAttacks.Add(data);
    }

    public static void CallArtillery(Vector3 aPosition)
    {
        if(attackSpawner == null) AddAttackSpawner();

        LevelAttackArtillery data = new LevelAttackArtillery();
        data.key = "Artillery";
        data.Initialize();
        data.targetPosition = aPosition;   
        data.LaunchAttack();
        data.state = LevelAttackData.States.Deactivated;        
        data.calledManually = true;
        availableAttacks.Add(data);
    }

    public static void CallNuke(Vector3 aPosition)
    {   if(attackSpawner == null) AddAttackSpawner();

        LevelAttackNuke data = new LevelAttackNuke();
        data.key = "Nuke";
        data.Initialize();
        data.targetPosition = aPosition;
        // calledManually is still false during this LaunchAttack, so its own Deactivate call is
        // skipped and the state is set directly below.
        data.LaunchAttack();
        data.state = LevelAttackData.States.Deactivated;
        data.calledManually = true;
        availableAttacks.Add(data);
    }

    public static void CallIonCannon(Vector3 aPosition, GameObject aTargetObject)
    {
        if(attackSpawner == null) AddAttackSpawner();

        LevelAttackIonCannon data = new LevelAttackIonCannon();
        data.key = "IonCannon";
        data.Initialize();
        data.targetPosition = aPosition;
        data.targetObject = aTargetObject;
        data.LaunchAttack();
        data.state = LevelAttackData.States.Deactivated;
        data.damagePerSecond = 250;
        data.calledManually = true;
        availableAttacks.Add(data);
    }

    public static void CallGridDrop()
    {        
        // Crate attacks need no data object and go straight to CrateManager.
        CrateManager.ForceGridDrop();
    }

    public static void CallCrazyCrates()
    {
        CrateManager.ForceCrazyCrates();
    }
    

} // LevelAttackManager
