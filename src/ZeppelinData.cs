/*
 * Holds a zeppelin's settings and runtime state. The settings are parsed from "PlaneSettings", and
 * Zeppelin and ZeppelinUserController share it for parts, rotor speeds, firing timers and sounds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ZeppelinData
{
    public GameObject body, engines, leftRotor, rightRotor, turret, launcher;
    public List<GameObject> muzzleFlashes;
    public float rotateSpeed, moveSpeed, aimSpeed, idleToAimRange, aimToFireAngle;
    public float rof, currentRof, currentAngle;
    public float shake;

    /// <summary>
    /// Written by the controller each frame and read by Zeppelin to spin the rotors.
    /// </summary>
    public float leftRotorSpeed, rightRotorSpeed;

    public int currentBarrel = 1;

    public Rigidbody rigidBody;
    public MeshCollider collider;
    public SFX3DData leftRotorSound;
    public SFX3DData rightRotorSound;

    public string projectile = "None";
    public string lightFlash = "None";
    public string muzzleFlash = "None";
    public string sound = "None";

    public RumbleData rumbleData;
}
