/*
 * Holds a jet's settings and runtime state. It is filled from the "PlaneSettings" data by
 * JetFighter, which also writes the scene references, barrel counters and rate-of-fire timers. The
 * "2" fields hold the secondary weapon.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class JetFighterData
{
    public GameObject body;
    public GameObject thruster;

    public List<GameObject> muzzleFlashes;
    public List<GameObject> muzzleFlashes2;

    public List<GameObject> trails;

    public float moveSpeed;
    public float rotateSpeed;
    public float idleToAimRange;
    public float aimSpeed;
    public float aimToFireAngle;
    public float rof;
    /// <summary>
    /// Time left before the next shot; starts at 0.
    /// </summary>
    public float currentRof;
    public float currentAngle;
    public float shake;

    // Secondary
    public float rof2;
    public float currentRof2;
    public float currentAngle2;
    public float shake2;


    /// <summary>
    /// 1-based barrel numbers; the code indexes lists with currentBarrel - 1.
    /// </summary>
    public int currentBarrel = 1;

    public int currentBarrel2 = 1;

    public Rigidbody rigidBody;
    public MeshCollider collider;
    public SFX3DData engineSound;

    /// <summary>
    /// Effect, sound and projectile names start as "None" and are used inside resource paths such
    /// as "Effects/" + name + "_PS".
    /// </summary>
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
