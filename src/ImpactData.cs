/*
 * Serializable settings for an impact effect: prefab, light flash, sound, sound set and a lookAt
 * flag.
 */
using System;

[Serializable]
public class ImpactData
{

    public bool lookAt;
    public string prefab = "None";
    public string lightFlash = "None";
    public string sound = "None";
    public string soundSet = "None";

}
