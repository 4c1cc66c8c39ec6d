using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of the impact effects in the shared "Impacts" data. Initialize reads the table
/// once; until then, and after Reset, AddImpact spawns nothing.
/// </summary>
public static class ImpactManager
{
	public static Dictionary<string, ImpactData> impacts;
	
	public static void Initialize()
	{
		impacts = new Dictionary<string, ImpactData>();
		foreach (string name in Data.Shared["Impacts"].d.Keys)
		{
			impacts[name] = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Impacts"].d[name].d, name, new ImpactData()) as ImpactData;
		}
	}
	
	public static void Reset()
	{
		impacts = null;
	}
	
	/// <summary>
	/// Plays the impact of aType at a hit point and returns its effect, or null for "None" or an
	/// unknown type. Water splashes instead, as civilians and props do. A unit or destructible whose
	/// data names its own impact uses that one instead of the projectile's.
	/// </summary>
	public static GameObject AddImpact(string aType, Vector3 aPosition, Vector3 aNormal, GameObject aHitObject)
	{
		if (impacts == null) return null;
		
		if (aHitObject != null && aHitObject.layer == LayerMask.NameToLayer("Water"))
		{
			GameObject splash = EffectManager.AddEffect("Effects/WaterSplashSmall_PS", aPosition.Flatten());
			Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", splash, "Small");
			return splash;
		}
		
		string surfaceImpact = GetSurfaceImpact(aHitObject);
		if (surfaceImpact != "None") aType = surfaceImpact;
		
		if (string.IsNullOrEmpty(aType) || !impacts.ContainsKey(aType)) return null;
		ImpactData impactData = impacts[aType];
		if (impactData.prefab == "None") return null;
		
		GameObject effect = EffectManager.AddEffect("Effects/" + impactData.prefab + "_PS", aPosition);
		// Only impacts flagged lookAt turn to face out of the surface; the others stay upright.
		if (impactData.lookAt) effect.transform.LookAt(aPosition + aNormal);
		
		LightManager.AddLightFlash(impactData.lightFlash, aPosition);
		if (impactData.sound != "None")
		{
			Scripts.audioManager.PlaySFX3D("Effects/" + impactData.sound, effect, impactData.soundSet);
		}
		
		return effect;
	}
	
	private static string GetSurfaceImpact(GameObject aHitObject)
	{
		if (aHitObject == null) return "None";
		
		Unit unit = aHitObject.GetComponentInParent<Unit>();
		if (unit != null && unit.unitData != null) return unit.unitData.impact;
		
		Destructible destructible = aHitObject.GetComponentInParent<Destructible>();
		if (destructible != null && destructible.destructibleData != null) return destructible.destructibleData.impact;
		
		return "None";
	}
}
