/*
 * Serializable settings and live state of one unit. UnitManager.AddUnit fills it from the shared
 * "Units" table, and the unit and its effect components share it by reference. The effects set the
 * damageEffect, empEffect and crashEffect flags and the destroyed flag.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitData
{
	public string prefab = "None";
	public string type = "None";
	public string typeSetting = "None";
	public UnitData.Specifications specification = UnitData.Specifications.Ground;
	public float initializeDelay;
	public GameObject owner;
	public string cameraSetting = "Default";
	public bool canEnter = true;
	public int cost;
	public int score;
	public float health;
	internal float maxHealth;
	public bool destroyed;
	public bool @dynamic;
	public int mass;
	internal float radius;
	public float lifeTime;
	public string impact = "None";
	public string explosion = "None";
	public string sound = "None";
	internal bool damageEffect;
	internal bool empEffect;
	internal bool crashEffect;
	internal UnitDamageEffect unitDamageEffect;
	internal UnitEMPEffect unitEMPEffect;
	internal UnitCrashEffect unitCrashEffect;

	public enum Specifications
	{
		None,
		Ground,
		Water,
		Aerial,
		Explosives,
		Misc,
		Troops
	}
}
