/*
 * Fart attack state: whether it is active and its particle effect. Monster's Fart frame event
 * fills it and CleanUpMonsterEffects calls Destroy.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterFartData : MonsterSpecialAttackData
{
    public bool fartActive;
    public GameObject effect;

    public void Initialize()
    {
        
    }

    public void Destroy()
    {
        if(effect)
        {
            GameObject.Destroy(effect);
        }
    }
}
