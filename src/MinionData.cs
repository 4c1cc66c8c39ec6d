/*
 * Per-minion settings, filled for each spawn from the shared Minions entry for its type. component
 * names the Minion subclass to attach, health is scaled in Minion.Initialize, and a positive
 * lifeTime is a countdown.
 */
using UnityEngine;

[System.Serializable]
public class MinionData {
	public string			prefab					= "None";
	public string			component				= "None";
	
	public bool				dead					= false;
	
	public float			health					= 10;
	internal float			maxHealth				= 10;
	public float			speed					= 3;
	public float			damage					= 5;
	public float			scale					= 1;
	public int				score					= 250;
	public float			manAttackRange			= 30;
	public float			lifeTime				= 20;
		
	public GameObject		owner					= null;
	
	public string			effect					= "None";

	public string			sound					= "None";
}
