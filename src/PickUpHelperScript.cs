/*
 * Keeps one integer counter per pickup kind, each field named after the pickup, so a pickup name
 * held as a string can adjust its own counter through reflection. The Get methods add up groups of
 * counters. PickUpHelperScript only exposes these counters and a PickUpSpawnData in the inspector.
 */
using UnityEngine;

using System.Reflection;

[System.Serializable]
public class PickUpHelperData
{
    [Header ("Man")]
    public int PickUpArmor, PickUpCoin, PickUpHealthBig, PickUpHealthSmall, PickUpManCashBig, PickUpManCashMedium,
        PickUpManCashSmall, PickUpManCoin, PickUpManRandomUnit, PickUpOneUp;

    [Header("Man - Max upgrades")]
    public int PickUpManWeaponMax, PickUpManHealthMax, PickUpManJetpackMax;

    [Header("Man - Man weapons")]
    public int PickUpManHeavyGun, PickUpManLaser, PickUpManRocketLauncher, PickUpManLightningGun, PickUpManShotgun, PickUpManMinigun;

    [Header("Monster")]
    public int PickUpMonsterCoin, PickUpMonsterRandomAttack, PickUpMonsterRestoreHealth;

    [Header("Monster - Cash common")]
    public int PickUpMonsterSilver, PickUpMonsterGold, PickUpMonsterSapphire, PickUpMonsterTopaz;

    [Header("Monster - Cash rare")]
    public int PickUpMonsterOpal, PickUpMonsterAmber, PickUpMonsterDiamond, PickUpMonsterRupee;

    [Header("Monster - Cash legendary")]
    public int PickUpMonsterPearl, PickUpMonsterCup, PickUpMonsterCrown, PickUpMonsterEgg, PickUpMonsterTiara;

    public void Add (string aPickUp)
    {
        // The string must match a public field name exactly; an unknown name makes GetField return
        // null, so the SetValue call throws.
        FieldInfo lField = GetType().GetField(aPickUp);
        // Reads the boxed int, adds one and writes it back, e.g. PickUpCoin 0 becomes 1.
        lField.SetValue(this, System.Convert.ToInt32(lField.GetValue(this)) + 1);
    }

    public void Remove(string aPickUp)
    {
        FieldInfo lField = GetType().GetField(aPickUp);
        // Nothing stops the counter going below zero: Remove on 0 leaves -1.
        lField.SetValue(this, System.Convert.ToInt32(lField.GetValue(this)) - 1);
    }

    public int GetAvailableManHealthPickups()
    {
        // E.g. two big and one small health pickups give 3.
        return PickUpHealthBig + PickUpHealthSmall; 
    }

    public int GetAvailableManWeaponPickups()
    {
        return PickUpManHeavyGun + PickUpManLaser + PickUpManRocketLauncher + PickUpManLightningGun + PickUpManShotgun + PickUpManMinigun;
    }
}

public class PickUpHelperScript : MonoBehaviour
{
    public PickUpHelperData helperData;
    public PickUpSpawnData spawnData;
}
