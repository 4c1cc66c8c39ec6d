/*
 * Holds the tunable values for a single civilian. CivilianManager fills one per spawn from the
 * shared data.
 */
using System;

[Serializable]
public class CivilianData
{
  public bool dead = false;
  public string prefab = "None";
  public float health = 10.0f;
  internal float maxHealth = 10.0f;
  public float speed = 3.0f;
  public int score = 250;
  /// <summary>
  /// Negative means no lifetime limit.
  /// </summary>
  public float lifeTime = -1.0f;
  public string effect = "None";
  public string sound = "None";
}
