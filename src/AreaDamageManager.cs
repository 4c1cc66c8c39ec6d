using UnityEngine;

/// <summary>
/// Creates area damage (stomps, shockwaves, explosions, level attacks) from the shared
/// "AreaDamage" data. Each one is its own object under areaDamageHolder, so a pooled effect never
/// carries an AreaDamage component into its next use.
/// </summary>
public static class AreaDamageManager
{
	public static GameObject areaDamageHolder;
	public static int areaDamageCounter = 0;
	
	public static void Initialize()
	{
		areaDamageCounter = 0;
		
		GameObject holder = GameObject.Find("_AreaDamage");
		if (holder == null) areaDamageHolder = new GameObject("_AreaDamage");
		else areaDamageHolder = holder;
	}
	
	/// <summary>
	/// Never returns null: callers change the result straight away (ResetDamage, delay). The damage
	/// follows anEffect's size and position while it plays, and anOwner is never hurt by it. An
	/// unknown type keeps the AreaDamageData defaults.
	/// </summary>
	public static AreaDamage AddAreaDamage(string aType, Vector3 aPosition, GameObject anOwner, GameObject anEffect)
	{
		AreaDamageData areaDamageData = new AreaDamageData();
		if (!string.IsNullOrEmpty(aType) && Data.Shared["AreaDamage"].d.ContainsKey(aType))
		{
			areaDamageData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["AreaDamage"].d[aType].d, aType, areaDamageData) as AreaDamageData;
		}
		else
		{
			Debug.Log("[AreaDamageManager] AddAreaDamage(). No such area damage: " + aType);
		}
		
		areaDamageCounter++;
		GameObject areaDamageObject = new GameObject("AreaDamage" + areaDamageCounter);
		if (areaDamageHolder != null) areaDamageObject.transform.parent = areaDamageHolder.transform;
		areaDamageObject.transform.position = aPosition;
		
		AreaDamage areaDamage = areaDamageObject.AddComponent<AreaDamage>();
		areaDamage.Initialize(areaDamageData, anOwner, anEffect);
		return areaDamage;
	}
}
