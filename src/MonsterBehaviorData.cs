/*
 * Serializable per-monster behavior values: a NORMAL, ANNOYED or COOLDOWN state with its timers
 * and durations, special-attack timing and flags, and interest weights for the man and for units.
 */
using UnityEngine;

[System.Serializable]
public class MonsterBehaviorData
{
	public enum State
	{
		NORMAL,
		ANNOYED,
		COOLDOWN
	}
	public State state = State.NORMAL;

	public float annoyedTimer = 0.0f;
	public bool maxAnnoyed;
	public float annoyedTime = 7.0f;
	public float maxAnnoyedTime = 15.0f;
	public float maxAnnoyedRange = 100.0f;

	public float coolDownTimer = 0.0f;
	public float coolDownTime = 7.0f;

	public bool specialAttackAllowed = false;
	public bool specialAttackOverride = false;
	public float specialAttackTimer = 5.0f;
	public float specialAttackTime = 7.0f;

	public float manInterest = 1.0f;
	public float unitInterest = 1.0f;
}
