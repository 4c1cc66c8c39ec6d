/*
 * Serializable settings and runtime status for one destructible. DestructibleBuilding reads type,
 * score, landMark and civilians, lowers health and civilians, and sets destroyed when a building
 * collapses.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DestructibleData
{
    public bool destroyed = false;
    public bool taggedForDestruction = false;
    public bool dynamic = false;
    public string type = "Default";
    public float health = 100.0f;
    public float maxHealth = 100.0f;
    public int score = 10;
    public int mass = 0;
    public string impact = "None";
    public string explosion = "None";
    public float lifetime = 3.0f;
    public List<string> spawners = new List<string>();
    public List<string> pickUps = new List<string>();
    public int civilians = 0;
    public bool landMark = false;
}
