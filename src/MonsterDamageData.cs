using UnityEngine;

[System.Serializable]
public class MonsterDamageData
{
    public GameObject attacker;
    public float damage;
}
