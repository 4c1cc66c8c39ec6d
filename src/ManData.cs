/*
 * Holds the per-man settings and runtime state, serialized so it can be filled from config and
 * shown in the Inspector. CharacterManager.AddCharacter fills it from the config entry. It then
 * overwrites the upgrade counts, player, playerName and, for non-AI men, the camera fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///	A data structure containing information about a Man (character)
/// </summary>
[System.Serializable]
public class ManData
{
	// General
	public bool AI=false; 
	
	[Header("Player")]
	public int player=1; // Playercount; 1-4
	public string playerName="Player";
	/// <summary>
	/// The prefab name builds the load path "Man/" + prefab + "_Prefab" and starts playerName.
	/// </summary>
	public string prefab=string.Empty;
	[Header("Score")]
	public int score=0; 
	
	[Header("Camera")]
	public GameObject camera;
	public CameraScript cameraScript;
	public bool fpsCamera=false;
	
	public int lives=1;
	[Header("Lives")]
	public bool dead=false; 
	public bool godMode=false;
	
	[Header("Health")]
	[HideInInspector]
	public int healthUpgrades=1;
	public float health=100;
	[HideInInspector]
	public float maxHealth=100;
	/// <summary>
	/// The default 1 matches health equal to maxHealth at 100.
	/// </summary>
	public float healthAsPercentage=1;
	
	[Header("Jetpack")]
	public bool jetpackAvailable=true;
	[HideInInspector]
	public int jetpackUpgrades=1;
	public float fuel=100;
	[HideInInspector]
	public float maxFuel=100;
	public float fuelAsPercentage=1;
	public bool unlimitedFuel=false;

	[HideInInspector]
	public int weaponUpgrades=1;
	public string weapon=string.Empty;

	[Header("Misc")]
	public bool parachuteAvailable=true;
	public bool weaponMax=false;
	public bool jetpackMax=false;
	public bool healthMax=false;
	
	// Object
	internal Rigidbody rigidBody;

	[Header("Speed")]
	public float speed=13f; 
	public float maxSpeed=13f;
	public float speedJetpackMultiplier=2f;
	public float jumpHeight=10f;

	// Spawners
	public List<string> spawners=new List<string>();
	
	// Pickups
	public List<string> pickUps=new List<string>();
	
}
