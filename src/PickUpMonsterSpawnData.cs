/*
 * Holds the settings for pickups aimed at the monster: on/off switches for cash, health and random
 * attacks, chances per cash tier and an attack limit. Initialize builds its pickup list from the
 * shared PickUps table, skipping PickUpMonsterCoin, and the lookups read that list afterwards.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class PickUpMonsterSpawnData{
    public bool cash = true, health = true, randomAttack = true, allowLockedAttacks = true;
    /// <summary>
    /// Range bounds these chances to 0 through 1 only in the inspector.
    /// </summary>
    [Range(0, 1)]
    public float cashCommonChance = 0.05f, cashRareChance = 0.05f, cashLegendaryChance = 0.05f, healthChance = 0.05f, randomAttackChance = 0.4f;
    public int maxSimultaneouslyRandomAttack = -1;
    public List<PickUpData> pickUps;

    public void Initialize()
    {
        // Any previous list is dropped; every call rebuilds from the table.
        pickUps = new List<PickUpData>();
        List<string> lPickUpNames = new List<string>(Data.Shared["PickUps"].d.Keys);
        foreach (string lPickUpName in lPickUpNames)
        {
            // The "target" string must equal "Monster" exactly, so entries for the man are left
            // out here.
            if (Data.Shared["PickUps"].d[lPickUpName].d["target"].s == "Monster")
            {
                if (lPickUpName == "PickUpMonsterCoin") continue;
                PickUpData lPickUpData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUps"].d[lPickUpName].d, lPickUpName, new PickUpData()) as PickUpData;
                // Overrides whatever the parse put in type and pickUp with the table key.
                lPickUpData.type = lPickUpData.pickUp = lPickUpName;
                pickUps.Add(lPickUpData);
            }
        }
    }

    public PickUpData GetPickUpByName(string aPickUpName)
    {
        foreach (PickUpData lPickUpData in pickUps)
        {
            // Returns the first pickup whose type matches; otherwise logs and returns null, so
            // callers must check.
            if (lPickUpData.type == aPickUpName) return lPickUpData;
        }
        Debug.Log("[PickUpMonsterSpawnData] GetPickUpByName(). No such pickup found. Name was " + aPickUpName);
        return null;
    }

    public List<PickUpData> GetPickUpsByCategory(string aCategory)
    {
        // Filters by exact category string; the returned objects are the stored ones, not copies.
        List<PickUpData> lReturn = new List<PickUpData>();
        foreach (PickUpData lPickUpData in pickUps)
        {
            if (lPickUpData.category == aCategory)
                lReturn.Add(lPickUpData);
        }
        return lReturn;
    }
}
