/*
 * Placement input for a new unit, filled from a ray and its hit by GetUnitSpawnData; by default it
 * faces +Z with an upward normal.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitSpawnData
{
	public GameObject parent;
	public GameObject referenceObject;
	public Vector3 sourcePosition = Vector3.zero;
	/// <summary>
	/// Set when the object is built: the spawner holder's position, or the origin when there is no
	/// holder.
	/// </summary>
	public Vector3 position = SpawnerManager.spawnerHolder != null ? SpawnerManager.spawnerHolder.transform.position : Vector3.zero;
	public Vector3 lookAtDirection = new Vector3(0f, 0f, 1f);
	public Vector3 impactNormal = new Vector3(0f, 1f, 0f);
}
