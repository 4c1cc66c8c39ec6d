/*
 * Concrete Civilian component that CivilianManager looks up on each proxy.
 */
using UnityEngine;

public class Default : Civilian
{
}
