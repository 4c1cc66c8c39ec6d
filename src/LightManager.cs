using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static class use to control the amount of lights rendered in a scene at any given time
/// Pool with x amount of lights, manages the list where the lights are held.
/// </summary>
public static class LightManager
{
	public static GameObject lightHolder;
	public static List<GameObject> freeLights = new List<GameObject>();
	public static List<GameObject> inUseLights = new List<GameObject>();
	public static List<GameObject> prioLights = new List<GameObject>();
	private static List<GameObject> checkList = new List<GameObject>();
	
	public static bool forceReturn = true;
	
	private static List<string> ignoreComponents = new List<string>{"Transform","Light","LightFlash"};
	private static int lightCounter = 0;
	public static bool initialized = false;
	public static bool enabled = true;
	private static LightHelper lightHelper;
	
	public static bool debug = false;
	
	/// <summary>
	/// Initialize the lightpool. Create the lightholder and the lightmanager
	/// </summary>
	public static void Initialize()
	{
		GameObject lightPool = GameObject.Find("_Lights");
		if(lightPool == null)
		{
			lightHolder = new GameObject("_Lights");
			lightHelper = lightHolder.AddComponent<LightHelper>();
		}
		else
		{
			lightHolder = lightPool;
			lightHelper = lightPool.GetComponent<LightHelper>();
			if(lightHelper == null)
			{
				lightHelper = lightPool.AddComponent<LightHelper>();
			}
		}
		
		// Fresh lists are created here and handed to the helper so both reference the same pool.
		freeLights = new List<GameObject>();
		inUseLights = new List<GameObject>();
		
		// lightHelper is taken from "_Lights", or added to it when missing.
		lightHelper.freeLights = freeLights;
		lightHelper.inUseLights = inUseLights;
		
		initialized = true;
		UpdateLightPool();
	}
	
	public static void UpdateLightPool()
	{
		if (!initialized) { return; }
		
		// Overwritten by every shadow case below; an unlisted setting keeps the pixel light count.
		int updatedPool = QualitySettings.pixelLightCount;
		switch(ProfileManager.settingsData.graphicsSettings.shadows)
		{
		case GraphicsSettings.ShadowSettings.Off:
			updatedPool = 0;
			enabled = false;
			break;
		case GraphicsSettings.ShadowSettings.Low:
			updatedPool = 8;
			enabled = true;
			break;
		case GraphicsSettings.ShadowSettings.Medium:
			updatedPool = 16;
			enabled = true;
			break;
		case GraphicsSettings.ShadowSettings.High:
			updatedPool = 32;
			enabled = true;
			break;
		}
		
		int totalLightCount = freeLights.Count + inUseLights.Count;
		// Positive means lights must be created, negative means lights must be destroyed. Going
		// from Medium to Low with 16 lights gives -8.
		int plus = updatedPool - totalLightCount;
		if(plus != 0)
		{
			Debug.Log("[LightManager] UpdateLightPool(). Difference was "+plus);
			GameObject lightObj;
			if(plus > 0)
			{
				Light tempLight;
				for(int i=1; i <= plus;i++)
				{
					lightCounter++;
					lightObj = new GameObject("Light"+lightCounter);
					tempLight = lightObj.AddComponent<Light>();
					lightObj.AddComponent<LightFlash>();
					
					freeLights.Add(lightObj);
					lightObj.transform.parent = lightHolder.transform;
					lightObj.SetActive(false);
				}
			}
			else
			{
				int lightIndex = 0;
				// Free lights are removed first so flashes currently visible survive as long as
				// possible.
				for(;plus < 0 && freeLights.Count > 0;plus++)
				{
					Debug.Log("[LightManager] UpdateLightPool(). Removing a light from freeLights.");
					lightIndex = freeLights.Count-1;
					lightObj = freeLights[lightIndex];
					
					freeLights.RemoveAt(lightIndex);
					MonoBehaviour.Destroy(lightObj);
				}
				
				// Only reached when there were not enough free lights to cover the shrink.
				for(;plus < 0 && inUseLights.Count > 0;plus++)
				{
					Debug.Log("[LightManager] UpdateLightPool(). Removing a light from inUseLights.");
					lightIndex = inUseLights.Count-1;
					lightObj = inUseLights[lightIndex];
					
					inUseLights.RemoveAt(lightIndex);
					MonoBehaviour.Destroy(lightObj);
				}
			}
		}
		
		List<GameObject> tempList = new List<GameObject>(freeLights);
		tempList.AddRange(inUseLights);
		foreach(GameObject light in tempList)
		{
			Light lightComponent = light.GetComponent<Light>();
			// Range is zeroed so an idle pooled light lights nothing until a flash sets its range.
			lightComponent.range = 0f;
			// Only the High setting lets pooled lights cast shadows.
			lightComponent.shadows = (ProfileManager.settingsData.graphicsSettings.shadows == GraphicsSettings.ShadowSettings.High) ? LightShadows.Hard : LightShadows.None;
			lightComponent.shadowNearPlane = 0.1f;
		}
	}
	
	/// <summary>
	/// Add a light flash at the given position (can only use flashes loaded somewhere)
	/// </summary>
	/// <param name="aFlash">Name of the flash</param>
	/// <param name="position">where light flash should appear</param>
	public static LightFlash AddLightFlash(string aFlash, Vector3 position)
	{
		if(!initialized || !enabled){ return null; }
		
		// Unknown flash names return null instead of taking a light from the pool.
		if(!Data.Shared["LightFlashes"].d.ContainsKey(aFlash)){ return null; }
		
		LightFlashData lightFlashData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["LightFlashes"].d[aFlash].d, aFlash, new LightFlashData()) as LightFlashData;
		// Assumes a light is returned; with forceReturn off and an empty pool this would be null.
		GameObject lightObject = LightManager.GetLight(lightFlashData.usePrioLight);
		LightFlash lightcomponent = lightObject.GetComponent<LightFlash>();
		
		lightcomponent.Initialize(lightFlashData);
		lightObject.transform.position = position;
		
		return lightcomponent;
	}
	
	public static GameObject GetLight()
	{
		return GetLight(false);
	}
	
	/// <summary>
	/// Gets a usable light and sets it to active, notifies it as being in use
	/// </summary>
	/// <returns>A usable lightGameObject</returns>
	public static GameObject GetLight(bool aPriority)
	{
		if(!initialized){ return null; }
		
		GameObject lightObject = null;
		
		if (freeLights.Count == 0)
		{
			//Force the oldest non-priority light back into the pool and reuse it
			if(forceReturn)
			{
				// Copies the in-use list so removing priority lights does not alter the real pool.
				checkList = new List<GameObject>(inUseLights);
				foreach(GameObject data in prioLights)
				{
					checkList.Remove(data);
				}
				
				if(checkList.Count > 0)
				{
					// inUseLights is appended in order of use, so index 0 is the oldest non-priority
					// light.
					lightObject = checkList[0];
					// Returning the light appends it to the empty free list, so it is then found at
					// index 0.
					ReturnLight(lightObject);
					
					lightObject = freeLights[0];
					freeLights.RemoveAt(0);
				}
			}
		}
		else
		{
			lightObject = freeLights[0];
			freeLights.RemoveAt(0);
		}
		
		if(lightObject != null)
		{
			lightObject.transform.parent = lightHolder.transform;
			lightObject.SetActive(true);
			inUseLights.Add(lightObject);
		}
		
		if(aPriority)
		{
			// Recorded as priority so a later forced return skips it.
			prioLights.Add(lightObject);
		}
		
		return lightObject;
	}
	
	private static void RemovePriorityLights()
	{
		
	}
	
	/// <summary>
	/// Returns the light and any lightComponents to the light pool. Notifies the pool of the release
	/// </summary>
	/// <param name="anObject">Object.</param>
	public static void ReturnLight(GameObject anObject)
	{
		if(!initialized) { return; }
		
		inUseLights.Remove(anObject);
		prioLights.Remove(anObject);
		
		// Strips every component other than Transform, Light and LightFlash so the light comes
		// back bare.
		Component[] components = anObject.GetComponents(typeof(Component));
		
		foreach(Component comp in components)
		{
			string name = comp.GetType().Name;
			if(!ignoreComponents.Contains(name))
			{
				MonoBehaviour.Destroy(comp);
			}
		}
		
		anObject.transform.ResetToParent(lightHolder);
		anObject.SetActive(false);
		freeLights.Add(anObject);
	}
	
	/// <summary>
	/// Resets the Lightmanager. Lists cleared and moves to un-initialized state.
	/// </summary>
	public static void Reset()
	{
		// The lists are cleared but the light objects themselves are left in the scene.
		inUseLights.Clear();
		freeLights.Clear();
		initialized = false;
	}
}
