/*
 * Holds per-type explosive settings, filled from shared ExplosiveSettings data.
 */
using UnityEngine;

[System.Serializable]
public class ExplosiveData
{
public GameObject body;

public float
    rangeToExplode,
    timeToExplode = -1;

public float damage = 10;
}
