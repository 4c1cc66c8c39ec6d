/*
 * Saved progress for one mission, identified by mission. Each fact is kept twice, once per side:
 * completion, perfect score, coin found, high score, best time and time beaten.
 */
using UnityEngine;

[System.Serializable]
public class MissionProgressData
{
	public int		mission				= 0;

    public bool		manCompleted			= false;
    public bool		monsterCompleted		= false;

    public bool		manPerfectScore		= false;
    public bool		monsterPerfectScore	= false;

    public bool		manCoinFound			= false;
    public bool		monsterCoinFound		= false;

    public int		manHighscore			= 0;
    public int		monsterHighscore		= 0;

    public int		manBestTime			= 0;
    public int		monsterBestTime		= 0;

    public bool		manTimeBeaten			= false;
    public bool		monsterTimeBeaten		= false;
}
