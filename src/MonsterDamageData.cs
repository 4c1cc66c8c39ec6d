using UnityEngine;

[System.Serializable]
public class MonsterDamageData
{
    public GameObject attacker;
    public float damage;
    // The attacker's kind, noted while it lives, so its damage can leave the type totals once it is destroyed.
    internal UnitData.Specifications specification = UnitData.Specifications.None;
    internal bool man;
}
