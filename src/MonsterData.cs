/*
 * Holds a monster's identity, type and stats. UpdateVars turns the base values plus the upgrade
 * bonuses and multipliers into the live health, scale, speed and damage, and Monster reads those.
 * Clone copies one monster's data into another with fresh type and upgrade objects.
 */
using System.Collections.Generic;
using UnityEngine; 

[System.Serializable]
public class MonsterBuildData
{
    public GameObject gameObject;
    public MonsterData data;
}

[System.Serializable]
public class MonsterData
{
    [Header("Name")] 
    [ReadOnly] public string name;
    [ReadOnly] public string displayName;
    [ReadOnly] public MonsterNameData nameData;

    [Header("Identifiers")]
    [ReadOnly] public bool isPlayable;
    [ReadOnly] public int player;
    [ReadOnly] public string playerName;
    [ReadOnly] public bool AI;
    /// <summary>
    /// Runtime camera references; they are not serialized and Clone does not copy them.
    /// </summary>
    [System.NonSerialized, HideInInspector] public GameObject camera;
    [System.NonSerialized, HideInInspector] public CameraScript cameraScript;
    [System.NonSerialized, HideInInspector] public bool fpsCamera;

    [Header("Specifics")]
    [ReadOnly] public string skeleton;
    [ReadOnly] public string type;
    [ReadOnly] public MonsterTypeData typeData;
    [ReadOnly] public MonsterUpgradeData upgradeData;
    [ReadOnly] public string soundType;
    [ReadOnly] public string behavior;

    [Header("Health")]
    [ReadOnly] public bool dead;
    [ReadOnly] public int baseHealth;
    [ReadOnly] public float health;
    [HideInInspector] public float maxHealth;
    [ReadOnly] public float healthAsPercentage;

    [Header("Scale")]
    [ReadOnly] public float baseScale;
    [ReadOnly] public float scale;
    [ReadOnly] public int scaleStep;
    [ReadOnly] public int maxScaleStep;

    [Header("Speed")]
    [ReadOnly] public float baseSpeed;
    [ReadOnly] public float speed;

    [Header("Damage")]
    [ReadOnly] public float basePrimaryDamage;
    [ReadOnly] public float primaryDamage;
    [ReadOnly] public float baseSecondaryDamage;
    [ReadOnly] public float secondaryDamage;

    [Header("Unlocks")]
    [ReadOnly] public List<bool> unlocks;

    /// <summary>
    /// Defaults with empty names, player 1 and four locked unlock slots.
    /// </summary>
    public MonsterData()
    {
        name = "None";
        displayName = "None";
        player = 1;
        playerName = "Player";
        skeleton = "None";
        type = "None";
        typeData = new MonsterTypeData();
        upgradeData = new MonsterUpgradeData();
        soundType = "None";
        behavior = "None";
        healthAsPercentage = 1f;
        baseScale = 1;
        maxScaleStep = 1;
        unlocks = new List<bool> { false, false, false, false };
    }
 
    /// <summary>
    /// AI monsters use base values unchanged. Players add bonus × multiplier, for example 100 + 20
    /// × 2 = 140 health. An initialized mission then scales health by its difficulty. Health is
    /// raised to its maximum, scale is at least 0.15 and speed at least 5, even for AI.
    /// </summary>
    public void UpdateVars()
    {
        health = AI ? baseHealth : baseHealth + (upgradeData.healthBonus * upgradeData.healthMultiplier);

        if(MissionManager.initialized && MissionManager.missionData != null)
        {
            if(MissionManager.missionData.type == MissionData.Types.Man)
            {
                health = health * MissionManager.missionData.manMission.difficultyData.monsterHealthMultiplier;
            }
            else 
            {
                health = health * MissionManager.missionData.monsterMission.difficultyData.monsterHealthMultiplier;
            }
        }

        // Calling this resets current health to full.
        maxHealth = health;
        scale = AI ? baseScale : Mathf.Max(0.15f, baseScale + (upgradeData.scaleBonus * upgradeData.scaleMultiplier));
        speed = AI ? baseSpeed : baseSpeed + (upgradeData.speedBonus * upgradeData.speedMultiplier);
        speed = Mathf.Max(5f, speed);
        primaryDamage = AI ? basePrimaryDamage : basePrimaryDamage + (upgradeData.primaryDamageBonus * upgradeData.primaryDamageMultiplier);
        secondaryDamage = AI ? baseSecondaryDamage : baseSecondaryDamage + (upgradeData.secondaryDamageBonus * upgradeData.secondaryDamageMultiplier);
    }

    /// <summary>
    /// Copies names, type data, sounds, behavior and all base and derived stats; player identity,
    /// AI flag, cameras, nameData, scale steps and unlocks are not copied.
    /// </summary>
    public void Clone(MonsterData aSource)
    {
        name = aSource.name;
        displayName = aSource.displayName;
        skeleton = aSource.skeleton;
        type = aSource.type;
        typeData = new MonsterTypeData();
        typeData.Clone(aSource.typeData);
        upgradeData = new MonsterUpgradeData();
        upgradeData.Clone(aSource.upgradeData);
        soundType = aSource.soundType;
        behavior = aSource.behavior;
        dead = aSource.dead;
        baseHealth = aSource.baseHealth;
        health = aSource.health;
        maxHealth = aSource.maxHealth;
        healthAsPercentage = aSource.healthAsPercentage;
        baseScale = aSource.baseScale;
        scale = aSource.scale;
        baseSpeed = aSource.baseSpeed;
        speed = aSource.speed;
        basePrimaryDamage = aSource.basePrimaryDamage;
        primaryDamage = aSource.primaryDamage;
        baseSecondaryDamage = aSource.baseSecondaryDamage;
        secondaryDamage = aSource.secondaryDamage;
    }
}
