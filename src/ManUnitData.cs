/*
 * Serializable holder for a man's vehicle state: whether it rides or may enter one within
 * canEnterRange, the unit, and raycast data.
 */
using System;
using UnityEngine;

[Serializable]
public class ManUnitData
{
	public bool					isInVehicle;
	public bool					canEnterVehicle;
	public Unit					unit;
	[HideInInspector]
	public Ray					ray;
	[HideInInspector]
	public RaycastHit			rayCastHit;
	public float				canEnterRange			= 5f;
	public string				name					= string.Empty;
	public string				type					= string.Empty;
	[HideInInspector]
	public LayerMask			layerMask				= 65536;
}
