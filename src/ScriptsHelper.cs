/*
 * Copies the static manager references from Scripts into its own public fields every frame, so the
 * current instances can be seen on a component in the scene.
 */
using UnityEngine;

public class ScriptsHelper : MonoBehaviour
{
	public InputManager inputManager;
	public AudioManager audioManager;
	public CheatManager cheatManager;
	public DebugManager debugManager;
	public MedalsBaseManager medalsManager;
	
	public void Update()
	{
		inputManager = Scripts.inputManager;
		audioManager = Scripts.audioManager;
		cheatManager = Scripts.cheatManager;
		debugManager = Scripts.debugManager;
		medalsManager = Scripts.medalsManager;
	}
}
