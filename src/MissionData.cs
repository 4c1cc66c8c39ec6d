/*
 * Serializable description of one mission. It holds flat settings such as city, prefab, counts,
 * time and spawn values, and groups side-specific data into manMission and monsterMission.
 * missionScore holds running scores. Locust reads manScoreEnabled before it awards score for a
 * kill.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionData 
{
	public int		number					= 0;

	public enum Types
	{
		Man,
		Monster,
		LocalMultiplayer
	};
	public Types	type					= Types.Man;
	public string	city					= "None";
	public string	prefab					= "None";
	public string	ambient					= "None";
	public string   flag					= "None";
	public string   size					= "None";
	public string   crateSetting			= "None";
	public bool      additionalMission      = false;

	public int		men						= 0;
	public int		monsters				= 0;
	public List<string> landMarks  = new List<string> ();
	public bool		manScoreEnabled			= false;
	public bool		monsterScoreEnabled		= false;
	public int		manScore				= 0;
	public int		monsterScore			= 0;
	public int		time					= 0;

	public float	health					= 1;
	public int		manSpawn				= 1;
	public int		monsterSpawn			= 1;

	public bool		allowPickups			= true;
	
	/// <summary>
	/// These are internal, so Unity's serializer skips them. They hold inventory counts keyed by
	/// name.
	/// </summary>
	internal Dictionary< string, int > storedManInventory			= new Dictionary< string, int >();
	internal Dictionary< string, int > storedMonsterInventory		= new Dictionary< string, int >();

	public MissionManData		manMission			= new MissionManData();
	public MissionMonsterData	monsterMission		= new MissionMonsterData();

	public MissionScoreData		missionScore		= new MissionScoreData();
}
