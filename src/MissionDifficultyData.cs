/*
 * Holds two difficulty tuning numbers, a monster health multiplier and a total-units percentage,
 * both 0 until set.
 */
using UnityEngine;

[System.Serializable]
public class MissionDifficultyData
{
	public float		monsterHealthMultiplier			= 0;
	public float		totalUnitsPercentage			= 0;
}
