/*
 * Serializable settings for the monster side of a mission: units, reward, perfect-score and time
 * targets, difficulty, and lists of attack settings, man defenses and unlocks.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionMonsterData
{
	public string				units				= "None";

	public int					reward				= 10;
	public int					perfectScore		= 1;
	public int					timeToBeat			= 1;
	
	public string				difficulty			= "None";
	public MissionDifficultyData		difficultyData		= new MissionDifficultyData();

	public List< string >		attackSetting		= new List< string >();

	public List< string >		manDefenses			= new List< string >();

	public List< string >		unlocks				= new List< string >();

	/// <summary>
	/// This is internal, so Unity does not serialize it, unlike the units string beside it.
	/// </summary>
	internal List< string >		unitsList			= new List< string >();
}
