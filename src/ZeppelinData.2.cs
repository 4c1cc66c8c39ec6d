using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized so one instance can be filled in per zeppelin; the string fields default to "None"
/// rather than empty.
/// </summary>
[System.Serializable]
public class ZeppelinData {
	public GameObject body;
	public GameObject engines;

	public GameObject leftRotor;
	public GameObject rightRotor;

	public GameObject turret;
    public GameObject launcher;

	public List<GameObject> muzzleFlashes;

	public float moveSpeed,
		rotateSpeed,
		leftRotorSpeed,
        rightRotorSpeed,
        idleToAimRange,
		aimSpeed,
		aimToFireAngle,
		rof,
		currentRof,
		currentAngle,
		shake;

	/// <summary>
	/// Barrel numbers count from 1, so code that indexes a list with this subtracts one first.
	/// </summary>
	public int currentBarrel = 1;

    public string
        projectile = "None",
        lightFlash = "None",
        muzzleFlash = "None",
        sound = "None";

    public Rigidbody rigidBody;
	public MeshCollider collider;
    public SFX3DData leftRotorSound,rightRotorSound;
    public RumbleData rumbleData;
   }
