/*
 * Holds a count per special attack in public int fields found by reflection, with -1 meaning
 * unlimited. Initialize builds the selectable item list and the full name list, and the other
 * methods read or change counts by field name. Any field named in excludeFromFieldIteration,
 * including the bookkeeping fields and the excluded attacks, is skipped by every loop. items,
 * itemIndex and currentItem track the selected attack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class MonsterInventory
{
	public int FireBall;
	public int ToxicBall;
	public int EnergyBall;
	public int ShockwaveBurst;
	public int FlameBurst;
	public int ElectricityBurst;
	public int Shield;
	public int Rage;
	public int Invisible;
	public int SpinAttack;
	public int SlamAttack;
	public int DashAttack;
	public int Fart;
	public int DeathRay;
	public int Minions;
    public List<string> items;
    public List<string> allItems;
    public List<string> typeItems;
    public int itemIndex;
    public string currentItem;

    /// <summary>
    /// Every reflection loop skips these names; ExcludeItems adds attack names so those attacks
    /// disappear from all lists and counts.
    /// </summary>
    List<string> excludeFromFieldIteration;

    public MonsterInventory()
    {
        excludeFromFieldIteration = new List<string>{
            "items",
            "allItems",
            "typeItems",
            "itemIndex",
            "currentItem",
            "excludeFromFieldIteration"
        };
    }

    /// <summary>
    /// Call ExcludeItems first, since the lists are built here. itemIndex is not reset, so it
    /// carries over into the new list.
    /// </summary>
    public void Initialize(bool aCheckUnlockedSpecialAttacks, bool aDisregardEmpty)
    {
        items = GetInventoryAsList(aCheckUnlockedSpecialAttacks, aDisregardEmpty);
        allItems = GetFullInventory();
        // This throws if itemIndex is out of range of a non-empty list.
        currentItem = items.Count > 0 ? items[itemIndex] : "None";
    }

    /// <summary>
    /// True if the named attack has a positive count or any count of -1 or less.
    /// </summary>
    public bool IsAvailable(string aSpecialAttack)
    {
        FieldInfo[] fields = this.GetType().GetFields();
        int fieldValue = 0;

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }
            
            fieldValue = Convert.ToInt32(field.GetValue(this));

            if(field.Name == aSpecialAttack)
            {
                if(fieldValue > 0 || fieldValue <= -1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 for an unknown or excluded name.
    /// </summary>
    public int GetAmount(string aSpecialAttack)
    {
        FieldInfo[] fields = this.GetType().GetFields();

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }

            if(field.Name == aSpecialAttack)
            {
                return Convert.ToInt32(field.GetValue(this));
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds anAmount to the count (a negative amount spends). In Monster missions the saved
    /// inventory changes by the same amount.
    /// </summary>
    public void SetAmount(string aSpecialAttack, int anAmount)
    {
        FieldInfo[] fields = this.GetType().GetFields();

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }

            if(field.Name == aSpecialAttack)
            {
                field.SetValue(this, Convert.ToInt32(field.GetValue(this)) + anAmount);

                if(MissionManager.missionData.type == MissionData.Types.Monster)
                {
                    GameData.monsterInventory[aSpecialAttack] += anAmount;
                }
            }
        }
    }

    public bool HasPowerUps()
    {
        if(Shield > 0 || Rage > 0 || Invisible > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces every unlimited (-1) count with anAmount.
    /// </summary>
    public void SetUnlimitedAttacksTo(int anAmount)
    {
        FieldInfo[] fields = this.GetType().GetFields();
        int fieldValue = 0;

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }
            
            fieldValue = Convert.ToInt32(field.GetValue(this));

            if(fieldValue == -1)
            {
                field.SetValue(this, anAmount);
            }
        }
    }

    public List<string> GetInventoryAsList()
    {
        return GetInventoryAsList(true, false);
    }

    /// <summary>
    /// Three modes. With aCheckUnlockedSpecialAttacks and not aDisregardEmpty, unlocked attacks are
    /// listed and every other count is set to 0; with both true, every count is set to 0 and
    /// nothing is listed. With only aDisregardEmpty, attacks whose count is positive or -1 are
    /// listed. With neither, every attack is listed.
    /// </summary>
    public List<string> GetInventoryAsList(bool aCheckUnlockedSpecialAttacks, bool aDisregardEmpty)
    {
        List<string> list = new List<string>();
        FieldInfo[] fields = this.GetType().GetFields();
        int fieldValue = 0;

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }

            if(aCheckUnlockedSpecialAttacks)
            {
                if(GameData.unlockedSpecialAttacks.Contains(field.Name) && !aDisregardEmpty)
                {
                    list.Add(field.Name);
                }
                else 
                {
                    field.SetValue(this, 0);
                }
            }
            else if(aDisregardEmpty)
            {
                fieldValue = Convert.ToInt32(field.GetValue(this));

                if(fieldValue > 0 || fieldValue == -1)
                {
                    list.Add(field.Name);
                }
            }
            else 
            {
                list.Add(field.Name);
            }
        }

        return list;
    }

    List<string> GetFullInventory()
    {
        List<string> list = new List<string>();

        FieldInfo[] fields = this.GetType().GetFields();

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }
            list.Add(field.Name);
        }
        return list;
    }

    /// <summary>
    /// Stops at the ends of the list instead of wrapping; an empty list changes nothing.
    /// </summary>
    public void SetNextItem()
    {
        if(items.Count == 0)
        {
            return;
        }
        itemIndex = Mathf.Min(items.Count - 1, itemIndex + 1);
        currentItem = items[itemIndex];
    }

    public void SetPreviousItem()
    {
        if(items.Count == 0)
        {
            return;
        }
        itemIndex = Mathf.Max(0, itemIndex - 1);
        currentItem = items[itemIndex];
    }

    /// <summary>
    /// Selects anItem. If it is not in the list, the list is rebuilt from attacks with positive or
    /// unlimited counts; itemIndex is -1 if it is still missing.
    /// </summary>
    public void UpdateItems(string anItem)
    {
        currentItem = anItem;
        itemIndex = items.IndexOf(currentItem);

        if(items.Contains(anItem))
        {
            return;
        }

        items = new List<string>();

        FieldInfo[] fields = this.GetType().GetFields();
        int fieldValue = 0;

        foreach(FieldInfo field in fields)
        {
            if(excludeFromFieldIteration.Contains(field.Name))
            {
                continue;
            }

            fieldValue = Convert.ToInt32(field.GetValue(this));

            if(fieldValue > 0 || fieldValue <= -1)
            {
                items.Add(field.Name);
            }
        }
        currentItem = anItem;
        itemIndex = items.IndexOf(currentItem);
    }

    public void ExcludeItem(string anItem)
    {
        ExcludeItems(new string[]{anItem});
    }

    /// <summary>
    /// Duplicates are ignored.
    /// </summary>
    public void ExcludeItems(string[] anItems)
    {
        foreach(string key in anItems)
        {
            if(excludeFromFieldIteration.Contains(key))
            {
                continue;
            }

            excludeFromFieldIteration.Add(key);
        }
    }

    /// <summary>
    /// Limits the selectable items to this type's list, filtered to unlocked attacks. In local
    /// multiplayer each type attack is set to 3 and every other attack to 0; otherwise type attacks
    /// keep their counts and the rest are zeroed.
    /// </summary>
    public void LimitSpecialAttacks(List<DicEntry> aList, bool aLocalMultiplayer)
    {
        typeItems = new List<string>();
        foreach(DicEntry entry in aList)
        {
            typeItems.Add(entry.s);
        }

        items = new List<string>();
        
        foreach(string item in typeItems)
        {
            if(GameData.unlockedSpecialAttacks.Contains(item))
            {
                items.Add(item);
            }
        }

        // itemIndex is clamped to the new list before it is read.
        if(items.Count > 0) itemIndex = Mathf.Clamp(itemIndex, 0, items.Count - 1);
        currentItem = items.Count > 0 ? items[itemIndex] : "None";

        if(aLocalMultiplayer)
        {
            FieldInfo[] fields = this.GetType().GetFields();

            foreach(FieldInfo field in fields)
            {
                if(excludeFromFieldIteration.Contains(field.Name))
                {
                    continue;
                }

                if(typeItems.Contains(field.Name))
                {
                    field.SetValue(this, Convert.ToInt32(3));
                }
                else 
                {
                    field.SetValue(this, 0);
                }
            }
        }
        else 
        {
            FieldInfo[] fields = this.GetType().GetFields();

            foreach(FieldInfo field in fields)
            {
                if(excludeFromFieldIteration.Contains(field.Name))
                {
                    continue;
                }

                if(typeItems.Contains(field.Name))
                {
                    continue;
                }
                else 
                {
                    field.SetValue(this, 0);
                }
            }
        }
    }
}
