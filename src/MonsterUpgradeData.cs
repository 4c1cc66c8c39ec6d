/*
 * Stat bonuses and multipliers that MonsterData.UpdateVars combines with the base stats. Evaluate
 * collects bonuses from the skin, the part types and the growth step, takes the multipliers from
 * the name data, then calls UpdateVars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterUpgradeData
{
    [Header("Health")]
    public float healthBonus;
    public float healthMultiplier = 1f;

    [Header("Speed")]
    public float speedBonus;
    public float speedMultiplier = 1f;

    [Header("Scale")]
    public float scaleBonus;
    public float scaleMultiplier = 1f;

    [Header("Damage")]
    public float primaryDamageBonus;
    public float primaryDamageMultiplier = 1f;
    public float secondaryDamageBonus;
    public float secondaryDamageMultiplier = 1f;
 
    /// <summary>
    /// Bonuses are added onto the current values rather than reset first. Only the left arm and
    /// left leg choose the arm and leg bonuses.
    /// </summary>
    public void Evaluate(MonsterData aMonsterData)
    {
        // Alter depending on skin
        AddBonus(Data.Shared["MonsterUpgradeData"].d["Skin" + aMonsterData.typeData.skin].d);
        // Alter depending on body part
        if(aMonsterData.typeData.body != aMonsterData.typeData.baseType)
        {
            AddBonus(Data.Shared["MonsterUpgradeData"].d["BodyType" + aMonsterData.typeData.body].d);
        }
        // Alter depending on body part
        if(aMonsterData.typeData.leftArm != aMonsterData.typeData.baseType)
        {
            AddBonus(Data.Shared["MonsterUpgradeData"].d["ArmsType" + aMonsterData.typeData.leftArm].d);
        }
        // Alter depending on body part
        if(aMonsterData.typeData.leftLeg != aMonsterData.typeData.baseType)
        {
            AddBonus(Data.Shared["MonsterUpgradeData"].d["LegsType" + aMonsterData.typeData.leftLeg].d);
        }
        // Alter depending on body part
        if(aMonsterData.typeData.tail != aMonsterData.typeData.baseType)
        {
            AddBonus(Data.Shared["MonsterUpgradeData"].d["TailType" + aMonsterData.typeData.tail].d);
        }
        
        // Alter depending on growth
        scaleBonus += aMonsterData.scaleStep * 0.25f;
        speedBonus += aMonsterData.scaleStep * -5f;

        // Alter depending on special name
        healthMultiplier = aMonsterData.nameData.GetHealthMultiplier();
        speedMultiplier = aMonsterData.nameData.GetSpeedMultiplier();
        scaleMultiplier = aMonsterData.nameData.GetScaleMultiplier();
        primaryDamageMultiplier = aMonsterData.nameData.GetPrimaryDamageMultiplier();
        secondaryDamageMultiplier = aMonsterData.nameData.GetSecondaryDamageMultiplier();

        // Update
        aMonsterData.UpdateVars();
    }

    /// <summary>
    /// The dictionary must contain all four bonus keys; scale bonuses come only from growth.
    /// </summary>
    void AddBonus(Dictionary<string, DicEntry> aBonusDictionary)
    {
        healthBonus += aBonusDictionary["healthBonus"].f;
        speedBonus += aBonusDictionary["speedBonus"].f;
        primaryDamageBonus += aBonusDictionary["primaryDamageBonus"].f;
        secondaryDamageBonus += aBonusDictionary["secondaryDamageBonus"].f;
    }

    public void Clone(MonsterUpgradeData aSource)
    {
        healthBonus = aSource.healthBonus;
        healthMultiplier = aSource.healthMultiplier;
        speedBonus = aSource.speedBonus;
        speedMultiplier = aSource.speedMultiplier;
        scaleBonus = aSource.scaleBonus;
        scaleMultiplier = aSource.scaleMultiplier;
        primaryDamageBonus = aSource.primaryDamageBonus;
        primaryDamageMultiplier = aSource.primaryDamageMultiplier;
        secondaryDamageBonus = aSource.secondaryDamageBonus;
        secondaryDamageMultiplier = aSource.secondaryDamageMultiplier;
    }
}
