using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Filled from the "TankSettings" entry for the unit's typeSetting by field name; the object fields
/// and current* values are runtime state that Tank and its controllers write.
/// </summary>
[System.Serializable]
public class TankData
{
	public GameObject turret;
	/// <summary>
	/// Never empty on a working prefab: the AI tests its line of fire along the last barrel.
	/// </summary>
	public List<GameObject> barrels;
	public List<GameObject> muzzleFlashes;
	/// <summary>
	/// MammothTank only: the grenade launcher and its muzzles.
	/// </summary>
	public GameObject launcher;
	public List<GameObject> muzzleFlashes2;

	public float idleToAimRange;
	public float aimSpeed;
	public float aimToFireAngle;

	public float rof;
	public float currentRof;
	public float currentAngle;
	public float shake;

	public float rof2;
	public float currentRof2;
	public float shake2;

	/// <summary>
	/// Barrel counters are 1-based, matching the dummy numbering.
	/// </summary>
	public int currentBarrel = 1;
	public int currentBarrel2 = 1;

	public Rigidbody rigidBody;

	public string projectile = "None";
	public string lightFlash = "None";
	public string muzzleFlash = "None";
	public string sound = "None";
	public string projectile2 = "None";
	public string lightFlash2 = "None";
	public string muzzleFlash2 = "None";
	public string sound2 = "None";

	public RumbleData rumbleData1;
	public RumbleData rumbleData2;
}
