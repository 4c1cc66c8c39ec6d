/*
 * Holds the monster data list on the persistent "_Monster" object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterVisualizer : MonoBehaviour {
	
	public List<MonsterData> monsterData = null;
}
