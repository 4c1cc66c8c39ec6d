/*
 * Holds one boat's scene parts, weapon settings and runtime aiming state. Boat fills it from its
 * BoatSettings entry and its own child lookups, while BoatAIController reads the ranges and speeds
 * and counts down currentRof and currentRof2. Fields ending in 2 belong to the secondary weapon.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BoatData
{
    public GameObject body;
    public GameObject turret;
    public GameObject barrel;
    public List<GameObject> muzzleFlashes;
    public List<GameObject> muzzleFlashes2;
    internal GameObject wakes;
    internal GameObject burst;
    internal ParticleSystem[] bursts;

    public float idleToAimRange;
    public float aimSpeed;
    public float aimToFireAngle;

    public float rof;
    public float currentRof;
    public float currentAngle;
    public float shake;

    public float rof2;
    public float currentRof2;
    public float currentAngle2;
    public float shake2;

    /// <summary>
    /// Barrel counters start at 1 because Boat reads them as list index minus one.
    /// </summary>
    public int currentBarrel = 1;
    public int currentBarrel2 = 1;

    public Rigidbody rigidBody;
    public MeshCollider collider;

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
