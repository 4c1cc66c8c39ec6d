/*
 * Minion attack state with a timer and spawn interval. EvaluateForMinions counts colliders on
 * layers 12, 16 and 18 within half the given radius and returns true at 8 or more. Destroy removes
 * the sound and effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public class MonsterMinionData : MonsterSpecialAttackData
{
    public bool minionActive;
    public float timePerSpawn = 0.45f;
    public float timer;
    LayerMask layerMask = (1 << 12) | (1 << 16) | (1 << 18);
    public List<string> minionList = new List<string>();
    public SFX3DData soundData;
    public GameObject effect;

    GameObject debugObject;
    bool debug = false;

    public void Initialize()
    {
    }

    /// <summary>
    /// With debug on, a sphere of diameter aRadius shows the tested area; the unit sphere primitive
    /// scaled by aRadius matches the aRadius × 0.5 overlap radius.
    /// </summary>
    public bool EvaluateForMinions(Vector3 aPosition, float aRadius)
    {
        if(debug && !debugObject)
        {
            debugObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            GameObject.Destroy(debugObject.GetComponent<Collider>());
            debugObject.name = "MinionsRange";

            Material mat = Loader.LoadMaterial("Effects/AreaDamageDebug_Material", true);
            Color color = mat.color;
            color.a = 0.4f;
            mat.color = color;
            debugObject.GetComponent<MeshRenderer>().sharedMaterial = mat;
        }

        if(debug)
        {
            debugObject.transform.position = aPosition;
            debugObject.transform.localScale = Vector3.one * aRadius;
        }

        Collider[] colliders = Physics.OverlapSphere(aPosition, aRadius * 0.5f, layerMask);
        Debug.Log("[MonsterMinionData] EvaluateForMinions(). Amount of colliders: " + colliders.Length);
        if(colliders.Length >= 8)
        {
            return true;
        }
        return false;
    }

    public void Destroy()
    {
        if(soundData != null)
        {
            soundData.Destroy();
        }

        if(effect)
        {
            GameObject.Destroy(effect);
        }
    }
}
