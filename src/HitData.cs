using UnityEngine;

/// <summary>
/// What an aim ray or a projectile hit. Callers build it with new HitData() and set only the
/// fields they know, so a fresh one means "nothing hit" (result false).
/// </summary>
[System.Serializable]
public class HitData
{
	public bool result;
	public Vector3 position;
	public Vector3 normal;
	public float distance;
	public GameObject gameObject;
	
	/// <summary>
	/// Puts every field back to its default, so a reused instance reads as "nothing hit".
	/// </summary>
	public void Reset()
	{
		result = false;
		position = Vector3.zero;
		normal = Vector3.zero;
		distance = 0;
		gameObject = null;
	}
}
