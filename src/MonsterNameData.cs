/*
 * Gives a monster either a fixed name or a random one built from localized lists. Generate picks a
 * pattern from prefix, base and suffix words or a special name. Each word may carry a stat bonus
 * that raises a multiplier by 1, and the getters cap these multipliers for MonsterUpgradeData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

[Serializable]
public class MonsterNameData
{
    public enum Types 
    {
        Default,
        Special,
        BaseOnly,
        PrefixBase,
        PrefixBaseSuffix,
        BaseSuffix
    }
    [Header("Type & Name")]
    public Types type;
    public string name = string.Empty;
    string originalName = string.Empty;

    [Header("Name Parts")]
    public string prefix = string.Empty;
    public string baseName = string.Empty;
    public string suffix = string.Empty;

    [Header("Special Name")]
    public string specialName = string.Empty;

    [Header("Random")]
    public float multiplierChance = 0.25f;

    [Header("Multipliers")]
    public float healthMultiplier = 1f;
    public float speedMultiplier = 1f;
    public float scaleMultiplier = 1f;
    public float primaryDamageMultiplier = 1f;
    public float secondaryDamageMultiplier = 1f;
    // caps
    [HideInInspector] public float healthMultiplierCap = 2f;
    [HideInInspector] public float speedMultiplierCap = 2f;
    [HideInInspector] public float scaleMultiplierCap = 2f;
    [HideInInspector] public float primaryDamageMultiplierCap = 2f;
    [HideInInspector] public float secondaryDamageMultiplierCap = 2f;

    List<string> nameSpecials;
    List<string> nameBases;
    List<string> namePrefixes;
    List<string> nameSuffixes;

    /// <summary>
    /// An empty or null name makes a random one; otherwise the name is kept as Default and
    /// remembered so Reset can restore it.
    /// </summary>
    public MonsterNameData(string aName)
    {
        if(string.IsNullOrEmpty(aName))
        {
            Generate();
        }
        else 
        {
            type = Types.Default;
            name = originalName = aName;
        }
    }

    public string Generate()
    {
        Reset();

        // The upper bound is exclusive, so this gives 1 to 5 and Generate never picks Default.
        int type = Random.Range(1, 6);

        this.type = (Types)type;
        switch(this.type)
        {
            case Types.Special : 
                specialName = GenerateSpecialName();
                name = specialName;
                break;
            case Types.BaseOnly : 
                baseName = GenerateBaseName();
                name = baseName;
                break;
            case Types.PrefixBase : 
                prefix = GeneratePrefix();
                baseName = GenerateBaseName();
                name = prefix + " " + baseName;
                break;
            case Types.PrefixBaseSuffix : 
                prefix = GeneratePrefix();
                baseName = GenerateBaseName();
                suffix = GenerateSuffix();
                name = prefix + " " + baseName + " " + suffix;
                break;
            case Types.BaseSuffix : 
                baseName = GenerateBaseName();
                suffix = GenerateSuffix();
                name = baseName + " " + suffix;
                break;
        }

        return name;
    }

    /// <summary>
    /// Clears the name parts and sets every multiplier back to 1.
    /// </summary>
    void Reset()
    {
        name = originalName;
        specialName = prefix = baseName = suffix = string.Empty;
        healthMultiplier = speedMultiplier = scaleMultiplier = primaryDamageMultiplier = secondaryDamageMultiplier = 1f;
    }

    /// <summary>
    /// With chance multiplierChance (0.25 at most) a bonus index from 1 to 4 is drawn; otherwise it
    /// is 0. The word comes from the localized list "NamePrefixes&lt;index&gt;"; for example index
    /// 2 reads "NamePrefixes2" and adds 1 to speed.
    /// </summary>
    string GeneratePrefix()
    {
        int multiplier = 0;
        if(GenericFunctionsScript.RandomPercentage() <= multiplierChance)
        {
            multiplier = Random.Range(1, 5); // health, speed, scale, damage
        }

        namePrefixes = StringToList(Localization.Get("NamePrefixes" + multiplier));
        AddMultiplier(multiplier);
        
        return namePrefixes[Random.Range(0, namePrefixes.Count)];
    }

    string GenerateBaseName()
    {
        int multiplier = 0;
        if(GenericFunctionsScript.RandomPercentage() <= multiplierChance)
        {
            multiplier = Random.Range(1, 5); // health, speed, scale, damage
        }

        nameBases = StringToList(Localization.Get("NameBases" + multiplier));
        AddMultiplier(multiplier);
        
        return nameBases[Random.Range(0, nameBases.Count)];
    }

    string GenerateSuffix()
    {
        int multiplier = 0;
        if(GenericFunctionsScript.RandomPercentage() <= multiplierChance)
        {
            multiplier = Random.Range(1, 5); // health, speed, scale, damage
        }

        nameSuffixes = StringToList(Localization.Get("NameSuffixes" + multiplier));
        AddMultiplier(multiplier);
        
        return nameSuffixes[Random.Range(0, nameSuffixes.Count)];
    }

    /// <summary>
    /// A special name raises all four multiplier groups by 1, so each becomes 2; the list key is
    /// "NameSpecials0" to "NameSpecials4".
    /// </summary>
    string GenerateSpecialName()
    {
        nameSpecials = StringToList(Localization.Get("NameSpecials" + Random.Range(0,5)));
        AddMultiplier(1);
        AddMultiplier(2);
        AddMultiplier(3);
        AddMultiplier(4);
        
        return nameSpecials[Random.Range(0, nameSpecials.Count)];
    }

    /// <summary>
    /// Entries are split on comma plus space only.
    /// </summary>
    static List<string> StringToList(string aString)
    {
        List<string> result = new List<string>();
        string[] array = aString.Split(new string[] {", "}, StringSplitOptions.None);
        foreach(string item in array)
        {
            result.Add(item);
        }
        return result;
    }

    /// <summary>
    /// Index 4 raises both damage multipliers; 0 and other values change nothing.
    /// </summary>
    void AddMultiplier(int anIndex)
    {
        switch(anIndex)
        {
            case 0 : break; // normal
            case 1 : healthMultiplier++; break;
            case 2 : speedMultiplier++; break;
            case 3 : scaleMultiplier++; break;
            case 4 : primaryDamageMultiplier++; secondaryDamageMultiplier++; break;
        }
    }

    /// <summary>
    /// A three-part name can reach 4 on one multiplier, but the getters cap it at 2.
    /// </summary>
    public float GetHealthMultiplier()
    {
        return Mathf.Min(healthMultiplier, healthMultiplierCap);
    }

    public float GetSpeedMultiplier()
    {
        return Mathf.Min(speedMultiplier, speedMultiplierCap);
    }

    public float GetScaleMultiplier()
    {
        return Mathf.Min(scaleMultiplier, scaleMultiplierCap);
    }

    public float GetStrengthMultiplier()
    {
        return Mathf.Min(primaryDamageMultiplier, primaryDamageMultiplierCap);
    }

    public float GetPrimaryDamageMultiplier()
    {
        return Mathf.Min(primaryDamageMultiplier, primaryDamageMultiplierCap);
    }

    public float GetSecondaryDamageMultiplier()
    {
        return Mathf.Min(secondaryDamageMultiplier, secondaryDamageMultiplierCap);
    }
}
