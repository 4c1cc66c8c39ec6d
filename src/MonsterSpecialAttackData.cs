/*
 * Cost and duration fields shared by every special attack data class and filled from shared data
 * by name.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterSpecialAttackData
{
    public int cost;
    public float duration;
}
