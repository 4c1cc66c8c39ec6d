/*
 * Static registry that components use to reach the shared managers and per-scene scripts.
 * Initialize creates the audio, input, cheat and debug managers in that order and initializes each
 * one. The medals manager and the scene script fields are not set here.
 */
using UnityEngine;

public static class Scripts
{
	public static AudioManager audioManager;
	public static CheatManager cheatManager;
	public static DebugManager debugManager;
	public static MedalsBaseManager medalsManager;
	
	public static InputManager inputManager = null;
	
	// Local GameObject-specific scripts
	public static LevelScript levelScript;
	public static InterfaceScript interfaceScript;
	public static Monster monsterScript;
	public static Man manScript;
	
	public static void Initialize()
	{
		Debug.Log("[Scripts] Initialize()");
		
		audioManager = new AudioManager();
		audioManager.Initialize();
		
		inputManager = new InputManager();
		inputManager.Initialize();

		cheatManager = new CheatManager();
		cheatManager.Initialize();

		debugManager = new DebugManager();
		debugManager.Initialize();
    }
}
