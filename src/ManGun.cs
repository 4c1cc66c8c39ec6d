/*
 * Weapon with no own members; ManWeaponData supplies all its behaviour.
 */
using UnityEngine;

public class ManGun : ManWeaponData
{
}
