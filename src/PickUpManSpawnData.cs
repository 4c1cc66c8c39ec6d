/*
 * Holds the settings for pickups aimed at the man: per-group on/off switches, per-group chances
 * and the list of man pickups. Initialize fills that list from the shared PickUps table, and the
 * two lookups only scan it, so Initialize has to run before either.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class PickUpManSpawnData{
    public bool cash = true, health = true, armor = true, lives = true, maxPowers = true, weapons = true, randomUnit = true, allowLockedUnits = false;
    /// <summary>
    /// cashChance is hidden from the inspector; Range limits only the inspector slider, not values
    /// set from code.
    /// </summary>
    [HideInInspector]
    [Range(0, 1)]
    public float cashChance = 1f;
    [Range(0, 1)]
    public float healthChance = 0.05f, livesChance = 0.05f, armorChance = 0.1f, maxPowersChance = 0.2f, weaponsChance = 0.2f, randomUnitChance = 0.4f;
    public List<PickUpData> pickUps;

    public void Initialize()
    {
        // The list is replaced, not cleared, so a repeat call discards earlier entries.
        pickUps = new List<PickUpData>();
        List<string> lPickUpNames = new List<string>(Data.Shared["PickUps"].d.Keys);
        foreach(string lPickUpName in lPickUpNames)
        {
            // Only entries whose "target" string equals "Man" are kept.
            if (Data.Shared["PickUps"].d[lPickUpName].d["target"].s == "Man")
            {
                if (lPickUpName == "PickUpManCoin") continue;
                PickUpData lPickUpData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUps"].d[lPickUpName].d, lPickUpName, new PickUpData()) as PickUpData;
                // Set after parsing, so the table key wins over any type or pickUp value the entry
                // holds.
                lPickUpData.type = lPickUpData.pickUp = lPickUpName;
                pickUps.Add(lPickUpData);
            }
        }
    }

    public PickUpData GetPickUpByName(string aPickUpName)
    {
        foreach(PickUpData lPickUpData in pickUps)
        {
            // Linear scan returning the first match; a missing name is logged and yields null.
            if (lPickUpData.type == aPickUpName) return lPickUpData;
        }
        Debug.Log("[PickUpManSpawnData] GetPickUpByName(). No such pickup found. Name was " + aPickUpName);
        return null;
    }

    public List<PickUpData> GetPickUpsByCategory(string aCategory)
    {
        // A new list that shares the stored PickUpData objects; it is empty when no category
        // matches.
        List<PickUpData> lReturn = new List<PickUpData>();
        foreach (PickUpData lPickUpData in pickUps)
        {
            if (lPickUpData.category == aCategory)
                lReturn.Add(lPickUpData);
        }
        return lReturn;
    }
}
