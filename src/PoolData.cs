using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pool of PoolManager, listed by the PoolVisualizer. Objects are pooled by name, so the
/// folder is only known once an object of the pool was loaded through GetObjectFromPool.
/// </summary>
[System.Serializable]
public class PoolData
{
	public string name;
	public string folder;
	public int created;
	public List<GameObject> free = new List<GameObject>();
	public List<GameObject> used = new List<GameObject>();
}
