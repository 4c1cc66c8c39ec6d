/*
 * Health totals, current values and percentages for the city, buildings and misc objects, plus
 * their values and per-side score dictionaries. cityHealthAsPercentage starts at 1, while the
 * other two percentages start at 0. Unity's serializer does not handle Dictionary fields.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionScoreData
{
	public float			maxCityHealth				= 0;
	public float			cityHealth					= 0;
	public float			cityHealthAsPercentage		= 1;

	public float			maxBuildingsHealth			= 0;
	public float			buildingsHealth				= 0;
	public float			buildingsHealthAsPercentage	= 0;

	public float			maxMiscHealth				= 0;
	public float			miscHealth					= 0;
	public float			miscHealthAsPercentage		= 0;

	public int				cityValue					= 0;
	public int				buildingsValue				= 0;
	public int				miscValue					= 0;

	public Dictionary< string, int > manScoreData		= new Dictionary< string, int >();
	public Dictionary< string, int > monsterScoreData	= new Dictionary< string, int >();
}
