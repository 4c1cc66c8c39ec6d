/*
 * Keeps a registry of targetable objects and picks the nearest one for a source object, then
 * measures where it lies. Initialize must create the list before RegisterTarget, UnRegisterTarget
 * or GetTarget run, or they throw on a null list. GetTarget filters a copy of the registry by
 * source type, sorts it by squared distance through the shared currentSource field, and returns
 * the nearest entry. A man in a vehicle is swapped for his unit. The GetTargetData overloads all
 * end in the four-argument version, which turns a target into positions, directions and distances
 * relative to the source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defaults describe "no target": target is false, the distances and verticalOffset are Infinity,
/// and the directions point forward. Code that reads this should check target first.
/// </summary>
[System.Serializable]
public class TargetData
{
    public bool target;
    public GameObject gameObject;
    public Vector3 position = Vector3.zero;
    public Vector3 positionLeveled = Vector3.zero;
    public Vector3 direction = Vector3.forward;
    public Vector3 directionLeveled = Vector3.forward;
    public float distance = Mathf.Infinity;
    public float distanceLeveled = Mathf.Infinity;
    public float verticalOffset = Mathf.Infinity;
}

public static class TargetManager
{
    public static bool targetOwner;
    public static List<GameObject> targets;

    /// <summary>
    /// Sort's comparison delegate takes only the two objects, so ByDistance reads the source from
    /// this field. GetTarget sets it just before sorting.
    /// </summary>
    private static GameObject currentSource;

    public enum Targets
    {
        All,
        Man,
        Monster
    }

    public static void Initialize()
    {
        targets = new List<GameObject>();
    }

    public static void RegisterTarget(GameObject aTarget)
    {
        // Duplicates are ignored, so registering an object twice still leaves one entry.
        if (!targets.Contains(aTarget)) targets.Add(aTarget);
    }

    public static void UnRegisterTarget(GameObject aTarget)
    {
        if (targets.Contains(aTarget)) targets.Remove(aTarget);
    }

    public static TargetData GetTargetData(GameObject aGameObject)
    {
        return GetTargetData(aGameObject, GetTarget(aGameObject, Targets.All), Targets.All);
    }

    public static TargetData GetTargetData(GameObject aGameObject, Targets aTarget)
    {
        return GetTargetData(aGameObject, GetTarget(aGameObject, aTarget), aTarget);
    }

    public static TargetData GetTargetData(GameObject aGameObject, GameObject aKnownTarget)
    {
        return GetTargetData(aGameObject, aKnownTarget, Targets.All);
    }

    /// <summary>
    /// Both directions point from the target toward the source. For example, a source at the origin
    /// and a target at (3,4,0) give direction (-0.6,-0.8,0) and distance 5. The leveled position is
    /// the target's position passed through Flatten at the source's height, and distanceLeveled is
    /// measured to it. verticalOffset is positive when the source is above the target. A null known
    /// target is looked up first, and if none is found the default data comes back.
    /// </summary>
    public static TargetData GetTargetData(GameObject aGameObject, GameObject aKnownTarget, Targets aTarget)
    {
        var data = new TargetData();
        if (aKnownTarget == null) aKnownTarget = GetTarget(aGameObject, aTarget);
        if (aKnownTarget == null) return data;

        data.target = true;
        data.gameObject = aKnownTarget;
        data.position = data.gameObject.transform.position;
        data.positionLeveled = data.position.Flatten(aGameObject.transform.position.y);
        data.direction = (aGameObject.transform.position - data.position).normalized;
        data.directionLeveled = (aGameObject.transform.position.Flatten(data.position.y) - data.position).normalized;
        data.distance = Vector3.Distance(aGameObject.transform.position, data.position);
        data.distanceLeveled = Vector3.Distance(aGameObject.transform.position, data.positionLeveled);
        data.verticalOffset = aGameObject.transform.position.y - data.position.y;

        return data;
    }

    public static bool targetOtherMen = true;

    /// <summary>
    /// Units and projectiles drop their owner from the candidates unless targetOwner is set, and
    /// aTarget is ignored for them. Any other source filters by type: Man removes monsters, and
    /// Monster removes men.
    /// </summary>
    public static GameObject GetTarget(GameObject aSourceObject, Targets aTarget)
    {
        GameObject targetObject = null;
        currentSource = aSourceObject;
        // The search works on a copy, so the removals and the sort below never change the shared
        // registry.
        List<GameObject> possibleTargets = new List<GameObject>(targets);

        Unit unit = aSourceObject.GetComponent<Unit>();
        if (unit != null)
        {
            if (!targetOwner) possibleTargets.Remove(unit.unitData.owner);
            if (possibleTargets.Count == 0) return null;
        }
        else
        {
            Projectile projectile = aSourceObject.GetComponent<Projectile>();
            if (projectile != null)
            {
                if (!targetOwner) possibleTargets.Remove(projectile.projectileData.owner);
                if (possibleTargets.Count == 0) return null;
            }
            else
            {
                if (aTarget != Targets.All)
                {

                    if (aTarget == Targets.Man)
                    {
                        foreach (Monster monster in CharacterManager.monsters)
                        {
                            if (monster == null) continue;
                            possibleTargets.Remove(monster.gameObject);
                        }
                    }
                    else
                    {
                        foreach (Man man in CharacterManager.men)
                        {
                            if (man == null) continue;
                            possibleTargets.Remove(man.gameObject);
                        }
                    }
                }


                if (possibleTargets.Count == 0) return null;
            }
        }


        // After the sort, index 0 is the candidate closest to the source. The count checks above
        // ensure the list is not empty at this point.
        possibleTargets.Sort(ByDistance);
        targetObject = possibleTargets[0];
        if(targetObject != null)
        {
            Man man = targetObject.GetComponent<Man>();
            if (man != null)
            {
                // A man in a vehicle is reported as his vehicle's unit, so distances and aiming
                // use the vehicle.
                if (man.manUnitData.isInVehicle)
                {
                    targetObject = man.manUnitData.unit.gameObject;
                } else
                {
                    targetObject = man.gameObject;
                }
                
            }
        }
        return targetObject;
    }

    private static int ByDistance(GameObject a, GameObject b)
    {
        float aDist = Vector3.SqrMagnitude(currentSource.transform.position - a.transform.position);
        float bDist = Vector3.SqrMagnitude(currentSource.transform.position - b.transform.position);

        return aDist.CompareTo(bDist);
    }
}
