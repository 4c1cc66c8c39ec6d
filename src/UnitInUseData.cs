/*
 * Records whether a unit is occupied, by which Man, and whether AI drives it.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitInUseData
{
	public bool inUse;
	public Man man;
	public bool AI = true;
	[HideInInspector]
	public string previousCameraSetting;
	[HideInInspector]
	public CameraScript cameraScript;
}
