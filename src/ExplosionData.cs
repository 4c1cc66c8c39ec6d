/*
 * Serializable settings for an explosion: effect prefab, light flash, sound and sound set, plus
 * scale, range and shake values.
 */
using UnityEngine;
using UnityEngine.Networking;
using Rewired;
using System;

[Serializable]
public class ExplosionData
{

    public string prefab = "None";
    public string lightFlash = "None";
    public string sound = "None";
    public string soundSet = "None";
    public float scale = 1f;
    public float range;
    public float shake;

}
