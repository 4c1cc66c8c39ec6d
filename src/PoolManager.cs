using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses effect, gib and civilian objects. Objects are taken by folder and name and given back by
/// name, so a pooled object always carries its pool's name.
/// </summary>
public static class PoolManager
{
	public static GameObject poolHolder;
	public static Dictionary<string, PoolData> pools = new Dictionary<string, PoolData>();
	
	private static PoolVisualizer poolVisualizer;
	// Components that callers add on every use. They are stripped on return, so a reused object
	// does not run the previous use's lifetime scripts.
	private static List<string> runtimeComponents = new List<string>{"DestroyOnParticlesDone","DestroyEffect","ParticlesHoldEmission","RescaleParticlesOnDestroy"};
	
	/// <summary>
	/// Creates or finds the "_Pool" holder and starts with empty pools.
	/// </summary>
	public static void Initialize()
	{
		Reset();
		
		GameObject holder = GameObject.Find("_Pool");
		if(holder == null)
		{
			poolHolder = new GameObject("_Pool");
		}
		else
		{
			poolHolder = holder;
		}
		
		poolVisualizer = poolHolder.GetComponent<PoolVisualizer>();
		if(poolVisualizer == null) poolVisualizer = poolHolder.AddComponent<PoolVisualizer>();
		poolVisualizer.allPoolData = new List<PoolData>();
	}
	
	/// <summary>
	/// Returns a free object of pool aName, or loads a new one from aFolder + aName when none is
	/// free. The object comes back unparented, with its transform reset and named aName.
	/// </summary>
	public static GameObject GetObjectFromPool(string aFolder, string aName, bool anActivate)
	{
		// Effects may be played outside a mission, or after a scene change destroyed the holder.
		if(poolHolder == null) Initialize();
		
		PoolData pool = GetPool(aFolder, aName);
		
		GameObject pooledObject = null;
		// Free objects destroyed along with their parent are skipped.
		while(pooledObject == null && pool.free.Count > 0)
		{
			pooledObject = pool.free[0];
			pool.free.RemoveAt(0);
		}
		
		if(pooledObject == null)
		{
			pooledObject = Loader.LoadGameObject(aFolder + aName);
			if(pooledObject == null) return null;
			pool.created++;
		}
		
		pooledObject.name = aName;
		// Reset, because callers rotate or scale relative to the current transform on every use.
		pooledObject.transform.parent = null;
		pooledObject.transform.localPosition = Vector3.zero;
		pooledObject.transform.localRotation = Quaternion.identity;
		pooledObject.transform.localScale = Vector3.one;
		pooledObject.SetActive(anActivate);
		
		pool.used.Add(pooledObject);
		return pooledObject;
	}
	
	/// <summary>
	/// Strips the components added at run time, deactivates the object and keeps it under the pool
	/// holder until it is taken again. An unknown name starts a new pool.
	/// </summary>
	public static void ReturnObjectToPool(string aName, GameObject anObject)
	{
		if(anObject == null) return;
		if(poolHolder == null) Initialize();
		
		PoolData pool = GetPool(string.Empty, aName);
		
		Component[] components = anObject.GetComponents(typeof(Component));
		foreach(Component component in components)
		{
			if(runtimeComponents.Contains(component.GetType().Name))
			{
				Object.Destroy(component);
			}
		}
		
		anObject.SetActive(false);
		anObject.transform.parent = poolHolder.transform;
		
		pool.used.Remove(anObject);
		// An object can be returned twice in one frame (e.g. by two finished lifetime scripts).
		if(!pool.free.Contains(anObject)) pool.free.Add(anObject);
	}
	
	/// <summary>
	/// Destroys the free objects and forgets every pool. Objects in use stay where they are.
	/// </summary>
	public static void Reset()
	{
		foreach(PoolData pool in pools.Values)
		{
			foreach(GameObject freeObject in pool.free)
			{
				if(freeObject != null) Object.Destroy(freeObject);
			}
		}
		
		pools = new Dictionary<string, PoolData>();
		if(poolVisualizer != null) poolVisualizer.allPoolData = new List<PoolData>();
	}
	
	private static PoolData GetPool(string aFolder, string aName)
	{
		PoolData pool;
		if(!pools.TryGetValue(aName, out pool))
		{
			pool = new PoolData();
			pool.name = aName;
			pools[aName] = pool;
			poolVisualizer.allPoolData.Add(pool);
		}
		
		// A pool started by a return learns its folder from the first load.
		if(string.IsNullOrEmpty(pool.folder)) pool.folder = aFolder;
		return pool;
	}
}
