/*
 * Serializable settings for the man side of a mission: the monster faced, a delay, reward,
 * perfect-score and time targets, a difficulty name with its data, and lists of attack settings
 * and unlocks.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionManData
{
	public string				monster				= "None";
	public float				delay				= 1;

	public int					reward				= 10;
	public int					perfectScore		= 1;
	public int					timeToBeat			= 1;

	public string				difficulty			= "None";
	public MissionDifficultyData		difficultyData		= new MissionDifficultyData();
	
	public List< string >		attackSetting		= new List< string >();

	public List< string >		unlocks				= new List< string >();
}
