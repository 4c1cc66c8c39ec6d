/*
 * Grab settings for a monster. Monster.Initialize scales the grab distance and radius, and
 * Monster.Update fills in grabPossible, the target point and the civilian found there; the EatThem
 * event walks capturedCivilians.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterCivilianData : MonsterSpecialAttackData
{
    // newish setup
    public bool grabPossible;
    /// <summary>
    /// Base values for scale 1; Initialize multiplies them, for example scale 2 gives 240 and 30.
    /// </summary>
    public float grabDistance = 120f;
    public float grabRadius = 15f;
    public LayerMask grabLayerMask = 1 << 18;
    public GameObject capturedCivilian;
    public GameObject civilianHolder;
    public Vector3 targetPosition = Vector3.zero;
    public Vector3 grabPosition = Vector3.zero;

    // old
    public List<GameObject> capturedCivilians = new List<GameObject>();

    /// <summary>
    /// Multiplies in place, so each call scales the values again; Monster.Initialize calls it once.
    /// </summary>
    public void Initialize(MonsterData aMonsterData)
    {
        grabDistance *= aMonsterData.scale;
        grabRadius *= aMonsterData.scale;
    }

    public void Destroy()
    {
        
    }
}
