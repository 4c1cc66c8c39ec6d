/*
 * Keeps a count for each unit type as a public int field and reads and writes those counts by name
 * through reflection, skipping the list and selection members named in excludeFromFieldIteration.
 * A count of -1 or below means unlimited: the unit stays available and SetAmount leaves it
 * unchanged. Initialize builds the selectable items list, the mission and split-screen updates
 * narrow it and zero or set counts, and SetNextItem, SetPreviousItem and UpdateItems move the
 * selection held in itemIndex and currentItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

[Serializable]
public class ManInventory
{
	public int Tank;
	public int HeavyTank;
	public int MammothTank;
	public int GunTurret;
	public int MissileTurret;
	public int LaserTurret;
	public int TeslaCoil;
	public int Boat;
	public int HeavyBoat;
	public int Helicopter;
	public int HeavyHelicopter;
	public int JetFighter;
	public int Zeppelin;
	public int Watermine;
	public int Mine;
	public int RedBarrel;
	public int TNT;
	public int SupplyDrop;
	public List<string>		items;
	public List<string>		allItems;
	public List<string>		unlockedItems;
	public int				itemIndex;
	public string			currentItem;
	/// <summary>
	/// Any public field not named here is treated as a unit count, so a new non-count public field
	/// must be added to this list or it would be listed and read as a unit.
	/// </summary>
	private string[]		excludeFromFieldIteration = { "items", "allItems", "unlockedItems", "itemIndex", "currentItem", "excludeFromFieldIteration" };
	
	
	public void Initialize()
	{
		Initialize(true);
	}
	
	
	/// <summary>
	/// With aCheckUnlockedUnits true, items holds only units named in GameData.unlockedUnits and
	/// unlockedItems gets a copy; with false, items holds every unit and unlockedItems keeps its
	/// old value.
	/// </summary>
	public void Initialize(bool aCheckUnlockedUnits)
	{
		items = GetInventoryAsList(aCheckUnlockedUnits);
		if (aCheckUnlockedUnits)
		{
			unlockedItems = new List<string>(items);
		}
		allItems = GetFullInventory();
		// Relies on itemIndex already lying within items; an empty list selects "None".
		currentItem = items.Count > 0 ? items[itemIndex] : "None";
	}
	
	
	/// <summary>
	/// True for a positive or unlimited count; zero or an unknown name gives false.
	/// </summary>
	public bool IsAvailable(string anUnit)
	{
		FieldInfo[] aType = GetType().GetFields();
		int aValue = 0;
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			aValue = Convert.ToInt32(aField.GetValue(this));
			if (aField.Name == anUnit)
			{
				if ((aValue > 0) || (aValue <= -1))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Matches the exact, case-sensitive field name and returns 0 when no unit has that name.
	/// </summary>
	public int GetAmount(string anUnit)
	{
		FieldInfo[] aType = GetType().GetFields();
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			if (aField.Name == anUnit)
			{
				return Convert.ToInt32(aField.GetValue(this));
			}
		}
		return 0;
	}
	
	
	/// <summary>
	/// anAmount is a delta, not a total: with Tank at 3, SetAmount("Tank", -1) leaves 2 and also
	/// lowers GameData.manInventory["Tank"] by 1, except in local multiplayer.
	/// </summary>
	public void SetAmount(string anUnit, int anAmount)
	{
		if (GetAmount(anUnit) <= -1)
		{
			return;
		}
		
		FieldInfo[] aType = GetType().GetFields();
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			if (aField.Name == anUnit)
			{
				aField.SetValue(this, Convert.ToInt32(aField.GetValue(this)) + anAmount);
				if (MissionManager.missionData.type != MissionData.Types.LocalMultiplayer)
				{
					GameData.manInventory[anUnit] += anAmount;
				}
			}
		}
	}
	
	
	public List<string> GetInventoryAsList()
	{
		return GetInventoryAsList(true);
	}
	
	
	public List<string> GetInventoryAsList(bool aCheckUnlockedUnits)
	{
		List<string> result = new List<string>();
		FieldInfo[] type = GetType().GetFields();
		foreach (FieldInfo field in type)
		{
			if (Array.IndexOf(excludeFromFieldIteration, field.Name) != -1)
			{
				continue;
			}
			if (aCheckUnlockedUnits)
			{
				if (GameData.unlockedUnits.Contains(field.Name))
				{
					result.Add(field.Name);
				}
			}
			else
			{
				result.Add(field.Name);
			}
		}
		return result;
	}
	
	
	private List<string> GetFullInventory()
	{
		List<string> result = new List<string>();
		FieldInfo[] type = GetType().GetFields();
		foreach (FieldInfo field in type)
		{
			if (Array.IndexOf(excludeFromFieldIteration, field.Name) != -1)
			{
				continue;
			}
			result.Add(field.Name);
		}
		return result;
	}
	
	
	public void UpdateInventoryListByMissionDefenses(int aMission)
	{
		MissionData aMissionData = MissionManager.GetMissionData(aMission);
		items = new List<string>(aMissionData.monsterMission.manDefenses);
		// Keeps the selection inside the new list: with 3 items and itemIndex 5 it becomes 2; with
		// none it becomes 0 and currentItem "None".
		itemIndex = Mathf.Clamp(itemIndex, 0, Mathf.Max(0, items.Count - 1));
		currentItem = items.Count > 0 ? items[itemIndex] : "None";
		FieldInfo[] aType = GetType().GetFields();
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			// Units the mission does not offer drop to 0, unlimited ones included; offered units
			// keep their counts.
			if (!items.Contains(aField.Name))
			{
				aField.SetValue(this, 0);
			}
		}
	}
	
	
	/// <summary>
	/// Sets the chosen unit's count to anAmount outright rather than adding, without touching
	/// GameData; other counts are kept.
	/// </summary>
	public void UpdateInventoryListBySplitScreenUnit(string anSplitScreenUnit, int anAmount)
	{
		if (anSplitScreenUnit == "None")
			items = new List<string>();
		else
			items = new List<string> { anSplitScreenUnit };
		
		itemIndex = Mathf.Clamp(itemIndex, 0, Mathf.Max(0, items.Count - 1));
		currentItem = items.Count > 0 ? items[itemIndex] : "None";
		
		FieldInfo[] aType = GetType().GetFields();
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			if (items.Contains(aField.Name))
			{
				aField.SetValue(this, anAmount);
			}
		}
	}
	
	
	public void SetNextItem()
	{
		if (items.Count == 0)
		{
			return;
		}
		// Stops at the ends instead of wrapping: with 3 items at index 2 the index stays 2.
		itemIndex = Mathf.Min(items.Count - 1, itemIndex + 1);
		currentItem = items[itemIndex];
	}
	
	
	public void SetPreviousItem()
	{
		if (items.Count == 0)
		{
			return;
		}
		itemIndex = Mathf.Max(0, itemIndex - 1);
		currentItem = items[itemIndex];
	}
	
	
	public void UpdateItems(string anItem)
	{
		currentItem = anItem;
		itemIndex = items.IndexOf(currentItem);
		
		if (items.Contains(anItem))
		{
			return;
		}
		
		// Otherwise the list is rebuilt from every unit with a positive or unlimited count; if
		// anItem is still absent, itemIndex becomes -1 while currentItem keeps anItem.
		items = new List<string>();
		FieldInfo[] aType = GetType().GetFields();
		int aValue = 0;
		foreach (FieldInfo aField in aType)
		{
			if (Array.IndexOf(excludeFromFieldIteration, aField.Name) != -1)
			{
				continue;
			}
			aValue = Convert.ToInt32(aField.GetValue(this));
			if ((aValue > 0) || (aValue <= -1))
			{
				items.Add(aField.Name);
			}
		}
		
		currentItem = anItem;
		itemIndex = items.IndexOf(currentItem);
	}
}
