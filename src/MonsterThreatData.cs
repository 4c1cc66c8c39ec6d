/*
 * Tracks the damage a monster has taken, per attacker and per kind of attacker, and picks the
 * attacker with the most damage. UpdateData handles each projectile in order: it adds the damage
 * to the sender's entry, then to the total and the kind's total, recomputes shares, and sorts
 * entries to choose mostAnnoyingTarget. Update sums damage over windows of shortTermTime seconds
 * and allows a powerup once one window's damage exceeds 30% of the running total.
 * ResetMostAnnoying takes the top attacker's damage back out and drops its entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MonsterThreatData
{
	/// <summary>
	/// Every projectile adds here, including those with a null or unknown sender, so the kind
	/// shares can add up to less than 1.
	/// </summary>
	public float totalDamage = 0.0f;

    internal float manDamage = 0.0f;
	internal float groundDamage = 0.0f;
	internal float aerialDamage = 0.0f;
	internal float waterDamage = 0.0f;
	internal float explosivesDamage = 0.0f;
	internal float troopsDamage = 0.0f;

    /// <summary>
    /// Each share is a kind's damage divided by totalDamage, set by UpdateDamagePercentages.
    /// </summary>
    public float man = 0.0f;
    public float ground = 0.0f;
    public float aerial = 0.0f;
    public float water = 0.0f;
    public float explosives = 0.0f;
    public float troops = 0.0f;

    /// <summary>
    /// Once this is true, Update stops counting windows, and nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool allowPowerup = false;
	public float shortTermDamage = 0.0f;

    public MonsterDamageData mostAnnoyingTarget = new MonsterDamageData();

	public List<MonsterDamageData> damageData = new List<MonsterDamageData>();

	public float shortTermTimer = 3.0f;
	internal float shortTermTime = 3.0f;

    public void Update()
    {
        if (!allowPowerup)
        {
            if (shortTermTimer > 0.0f)
            {
                shortTermTimer = Mathf.Max(0.0f, shortTermTimer - Time.deltaTime);

                if (shortTermTimer == 0.0f)
                {
                    // If 40 of a total 100 damage came in the last window, 0.4 > 0.3 allows the
                    // powerup; with both sums at 0 the ratio is NaN and the test fails.
                    if (shortTermDamage / totalDamage > 0.3f)
                    {
                        Debug.Log("[MonsterThreatData] Update(). Jesus, we're getting hammered!");
                        allowPowerup = true;
                    }

                    shortTermDamage = 0.0f;
                    shortTermTimer = shortTermTime;
                }
            }
        }
    }

    public void UpdateData(ProjectileData aProjectileData)
    {
        // The entry must be updated before UpdateMostAnnoying sorts, or the new damage would not
        // count toward the choice of target.
        UpdateDamageData(aProjectileData);
        UpdateSpecificationDamage(aProjectileData);

        UpdateMostAnnoying();
    }

    void UpdateDamageData(ProjectileData aProjectileData)
    {
        // Walks backward so RemoveAt does not skip entries. Attackers that have been destroyed
        // drop out and their damage leaves the total and their type's total. The first match with
        // the sender returns early, so entries before it are not pruned this time.
        for (int i = damageData.Count - 1; i >= 0; i--)
        {
            if(damageData[i].attacker == null)
            {
                totalDamage -= damageData[i].damage;

                if (damageData[i].man)
                {
                    manDamage -= damageData[i].damage;
                }

                switch (damageData[i].specification)
                {
                    case UnitData.Specifications.Ground:
                        groundDamage -= damageData[i].damage;
                        break;
                    case UnitData.Specifications.Aerial:
                        aerialDamage -= damageData[i].damage;
                        break;
                    case UnitData.Specifications.Water:
                        waterDamage -= damageData[i].damage;
                        break;
                    case UnitData.Specifications.Explosives:
                        explosivesDamage -= damageData[i].damage;
                        break;
                    case UnitData.Specifications.Troops:
                        troopsDamage -= damageData[i].damage;
                        break;
                }

                damageData.RemoveAt(i);

                continue;
            }
            else
            {
                // Matching is by GameObject reference, and a null sender never matches a live
                // attacker. Each null-sender projectile therefore adds its own entry, which is
                // pruned on the next call.
                if (damageData[i].attacker == aProjectileData.sender)
                {
                    damageData[i].damage += aProjectileData.damage;
                    return;
                }
            }
        }

        MonsterDamageData _data = new MonsterDamageData();

        _data.attacker = aProjectileData.sender;

        _data.damage = aProjectileData.damage;

        // The kind is fixed when the entry is made; the Man component converts to true when
        // present, and a sender with neither Unit nor Man keeps None and false.
        if (_data.attacker != null)
        {
            Unit _unit = _data.attacker.GetComponent<Unit>();

            if (_unit)
            {
                _data.specification = _unit.unitData.specification;
            }
            else
            {
                _data.man = _data.attacker.GetComponent<Man>();
            }
        }

        damageData.Add(_data);
    }

    void UpdateSpecificationDamage(ProjectileData aProjectileData)
    {
        // The total takes any sign, but the short-term sum only takes positive amounts, so the
        // negative amount from ResetMostAnnoying lowers the total and never the window.
        totalDamage += aProjectileData.damage;

        if (aProjectileData.damage > 0.0f)
        {
            shortTermDamage += aProjectileData.damage;
        }

        GameObject _sender = aProjectileData.sender;

        if (_sender != null)
        {
            Unit _unit = _sender.GetComponent<Unit>();

            // The Unit test comes first, so a sender with both Unit and Man counts only toward its
            // unit kind.
            if (_unit)
            {
                switch (_unit.unitData.specification)
                {
                    case UnitData.Specifications.Ground:
                        groundDamage += aProjectileData.damage;
                        break;
                    case UnitData.Specifications.Aerial:
                        aerialDamage += aProjectileData.damage;
                        break;
                    case UnitData.Specifications.Water:
                        waterDamage += aProjectileData.damage;
                        break;
                    case UnitData.Specifications.Explosives:
                        explosivesDamage += aProjectileData.damage;
                        break;
                    case UnitData.Specifications.Troops:
                        troopsDamage += aProjectileData.damage;
                        break;
                }
            }
            else
            {
                Man _man = _sender.GetComponent<Man>();

                if (_man)
                {
                    manDamage += aProjectileData.damage;
                }
                else
                {
                    // An unknown sender's damage stays in totalDamage but in no kind's total.
                    Debug.Log("[MonsterThreatData] UpdateSpecificationDamage(). Damage came from an unknown sender. Sender was: " + _sender.name);
                }
            }
        }

        UpdateDamagePercentages();
    }

    public void UpdateDamagePercentages()
    {
        // For example, 30 man damage out of 120 gives 0.25, and a zero total gives 0 instead of
        // dividing by zero.
        man = totalDamage == 0.0f ? 0.0f : manDamage / totalDamage;
        ground = totalDamage == 0.0f ? 0.0f : groundDamage / totalDamage;
        aerial = totalDamage == 0.0f ? 0.0f : aerialDamage / totalDamage;
        water = totalDamage == 0.0f ? 0.0f : waterDamage / totalDamage;
        explosives = totalDamage == 0.0f ? 0.0f : explosivesDamage / totalDamage;
        troops = totalDamage == 0.0f ? 0.0f : troopsDamage / totalDamage;
    }
    
    public void ResetMostAnnoying()
    {
        // The top attacker's damage goes through UpdateSpecificationDamage as a negative amount,
        // taking it off the total, its kind and the shares. If that attacker is already destroyed,
        // the sender is null and only the total drops; with no entries the amount is 0 and the
        // Remove below finds nothing.
        ProjectileData _projectileData = new ProjectileData();

        _projectileData.sender = mostAnnoyingTarget.attacker;
        _projectileData.damage = -mostAnnoyingTarget.damage;

        UpdateSpecificationDamage(_projectileData);

        damageData.Remove(mostAnnoyingTarget);

        UpdateMostAnnoying();
    }

    void UpdateMostAnnoying()
    {
        // Sorting largest damage first puts the target at index 0, and since List.Sort is not
        // stable, equal damages can pick either entry.
        damageData.Sort(delegate (MonsterDamageData data1, MonsterDamageData data2)
        {
            return data2.damage.CompareTo(data1.damage);
        });

        if (damageData.Count > 0)
        {
            mostAnnoyingTarget = damageData[0];
        }
        else
        {
            // With no entries the target is a fresh entry with a null attacker and zero damage, so
            // mostAnnoyingTarget is never null.
            mostAnnoyingTarget = new MonsterDamageData();
        }
    }
}
