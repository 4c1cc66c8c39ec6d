/*
 * Static registries of destructibles: a GameObject list plus typed lists for miscellaneous objects
 * and buildings, which buildings join and leave themselves. misc and buildings stay null until
 * Initialize runs, so it must come before any building registers; Reset only replaces the
 * GameObject list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestructibleManager
{
    public static List<GameObject> destructibles = new List<GameObject>();
    public static List<Destructible> misc;
    public static List<DestructibleBuilding> buildings;

	public static void Initialize()
    {
        misc = new List<Destructible>();
        buildings = new List<DestructibleBuilding>();
	}

    public static GameObject GetClosestBuilding(Vector3 aPosition)
    {
        return GetClosestBuilding(aPosition, new List<GameObject>());
    }

    /// <summary>
    /// Linear scan by squared distance, which orders like distance without a square root; null and
    /// excluded entries are skipped, ties go to the later building because of &lt;=, and null is
    /// returned when none qualifies.
    /// </summary>
    public static GameObject GetClosestBuilding(Vector3 aPosition, List<GameObject> aExclusionList)
    {
        float dist = Mathf.Infinity;
        float d;
        GameObject result = null;
       
        foreach (var building in buildings)
        {
            if (building == null)
            {
                continue;
            }

            if (aExclusionList.IndexOf(building.gameObject) != -1)
            {
                continue;
            }

            d = (building.transform.position - aPosition).sqrMagnitude;
            if (d <= dist)
            {
                dist = d;
                result = building.gameObject;
            }
        }

        return result;
    }

    /// <summary>
    /// Asks each registered object's Destructible to reapply shadows, logging null or
    /// component-less entries instead of stopping.
    /// </summary>
    public static void UpdateShadowSettings()
    {
        foreach (var entity in destructibles)
        {
            if (entity != null)
            {
                Destructible aDestructible = entity.GetComponent<Destructible>();
                
                if (aDestructible != null)
                {
                    aDestructible.InitializeShadows();
                }
                else
                {
                    Debug.Log("<color=red>[DestructibleMananger] UpdateShadowSettings(). We found one! A GameObject without a Destructible component!</color>");
                }
            }
            else
            {
                Debug.Log("<color=red>[DestructibleMananger] UpdateShadowSettings(). A NULL GameObject in the list. IMPOSSIBRU!</color>");
            }
        }
    }

    public static void Reset()
    {
        destructibles = new List<GameObject>();
    }
}
