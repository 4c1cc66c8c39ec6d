/*
 * Active power-up state. Monster.ActivatePowerUp loads the cost, duration and damage multiplier
 * from shared data and sets the kind, then counts the duration down until DeactivatePowerUp
 * replaces the object.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterPowerUpData : MonsterSpecialAttackData
{
    public enum PowerUp
    {
        None,
        Shield,
        Rage,
        Invisible
    }
    public PowerUp powerUp;

    public bool powerUpActive;
    public float damageMultiplier;
}
