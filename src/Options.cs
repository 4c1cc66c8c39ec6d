/*
 * Static helpers for graphics options: applying a named Unity quality level with the frame rate
 * and vSync from Data, toggling full screen, and switching water between the scene's plain mesh
 * and a loaded WaterFX prefab. SetHighEndWater finds and caches the plain water object. For Low it
 * destroys any WaterFX and shows the plain mesh; for higher qualities it builds the WaterFX if
 * needed, hides the plain mesh and sets its color, reflection texture size, reflected layers and
 * blur. Whenever the water lookup succeeds, the shimmer particles are then pointed at the plain
 * water mesh.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Options
{
	private static GameObject normalWater;
	private static GameObject highEndWater;
	
	public Options()
	{
	}
		
	public static void SetVisuals()
	{
		SetVisuals(Data.quality);
	}
	
	public static void SetVisuals(string aQuality)
	{
		string name = aQuality;
		Debug.Log("[Options] SetVisuals quality to " + name);
			
		string[] names = QualitySettings.names;
		int index = System.Array.IndexOf(names, name);
		// An unknown quality name leaves every setting unchanged.
		if (index == -1)
			return;
		
		QualitySettings.SetQualityLevel(index, true);
		// A quality level can carry its own vSync setting, so the values from Data are applied
		// again after switching.
		Application.targetFrameRate = Data.targetFrameRate;
		QualitySettings.vSyncCount = Data.vSyncCount;
	}
		
	public static void ToggleFullScreen()
	{
		if (!Screen.fullScreen)
		{
            // Entering full screen also sets the resolution from Data; leaving it keeps the
            // current resolution.
            Screen.SetResolution(Data.fullScreenWidth, Data.fullScreenHeight, true);
            Screen.fullScreen = true;
        }
		else
		{
			Screen.fullScreen = false;
		}
	}

	public static void SetHighEndWater(GraphicsSettings.WaterQualities aQuality)
	{
		Debug.Log("[Options] SetHighEndWater(). State is: " + aQuality.ToString());
		
		// The cached reference is static, and Unity's == treats a destroyed object as null, so
		// once an old scene's water is gone the lookup runs again.
		if (normalWater == null)
		{
			normalWater = GameObject.Find("Water");
			if (!normalWater)
			{
				normalWater = GameObject.Find("Water1");
			}
		}
		if (normalWater == null)
		{
			return;
		}
		
		Color normalColor = normalWater.GetComponent<Renderer>().sharedMaterial.color;

		// Unlike the plain water, this is looked up fresh on each call.
		highEndWater = GameObject.Find("WaterFX_Prefab");
		switch(aQuality)
		{
			case GraphicsSettings.WaterQualities.Low:
				if (highEndWater != null)
				{
					UnityEngine.Object.Destroy(highEndWater);
				}
				SetNormalWater(normalWater, true);
				break;
			case GraphicsSettings.WaterQualities.Medium:
				if (highEndWater == null)
				{
					BuildHighEndWater();
				}
				SetBlur(highEndWater, false);
				SetNormalWater(normalWater, false);
				WaterFX waterFX = highEndWater.GetComponent<WaterFX>();
				waterFX.waterColor = normalColor;
				waterFX.textureSize = 256;
				// reflectLayers is a bit mask written as a sum of single-bit values; the Medium
				// mask is a subset of the High mask, which is a subset of the Ultra mask.
				waterFX.reflectLayers = 1 + 512 + 2048 + 4096 + 8192 + 16384;
				break;
			case GraphicsSettings.WaterQualities.High:
				if (highEndWater == null)
				{
					BuildHighEndWater();
				}
				SetBlur(highEndWater, false);
				SetNormalWater(normalWater, false);
				waterFX = highEndWater.GetComponent<WaterFX>();
				waterFX.waterColor = normalColor;
				waterFX.textureSize = 512;
				waterFX.reflectLayers = 1 + 2 + 4 + 512 + 2048 + 4096 + 8192 + 16384 + 32768 + 65536 + 131072 + 262144;
				break;
			case GraphicsSettings.WaterQualities.Ultra:
				if (highEndWater == null)
				{
					BuildHighEndWater();
				}
				SetBlur(highEndWater, true);
				SetNormalWater(normalWater, false);
				waterFX = highEndWater.GetComponent<WaterFX>();
				waterFX.waterColor = normalColor;
				waterFX.textureSize = 1024;
				waterFX.reflectLayers = 1 + 2 + 4 + 512 + 2048 + 4096 + 8192 + 16384 + 32768 + 65536 + 131072 + 262144 + (524288 + 1048576 + 2097152);
				break;
		}
		
		GameObject waterShimmering = GameObject.Find("WaterShimmering_PS");
		ParticleSystem waterShimmeringPS = waterShimmering.GetComponent<ParticleSystem>();
		ParticleSystem.ShapeModule shapeModule = waterShimmeringPS.shape;
		shapeModule.mesh = normalWater.GetComponent<MeshFilter>().sharedMesh;

		waterShimmering.GetComponent<ParticleSystemRenderer>().sharedMaterial = Loader.LoadMaterial("Effects/WaterShimmering_Material");
		waterShimmering.PlayInChildren();
	}
	
	private static void BuildHighEndWater()
	{
		Bounds waterBounds = normalWater.GetComponent<MeshRenderer>().bounds;
		GameObject groundFloor = GameObject.Find("WorldGround1");
		if (!groundFloor)
		{
			groundFloor = GameObject.Find("WorldGround");
		}
		Bounds groundBounds = groundFloor.GetComponent<MeshRenderer>().bounds;
		
		highEndWater = Loader.LoadGameObject("Effects/Water/WaterFX_Prefab");
		Vector3 position = waterBounds.center;
		position.y = normalWater.transform.position.y;
		highEndWater.transform.position = position;
		MeshRenderer mr = highEndWater.GetComponent<MeshRenderer>();
		mr.material.SetColor("_RefrColor", CameraManager.activeCamera.GetComponent<Camera>().backgroundColor);
		mr.material.SetColor("_HorizonColor", CameraManager.activeCamera.GetComponent<Camera>().backgroundColor);
		
		// X and Z are shrunk to 99.9% of the plain water's bounds while Y keeps its full height;
		// the prefab is centered on those bounds at the plain water's own height.
		Vector3 scale = waterBounds.size * 0.999f;
		scale.y = waterBounds.size.y;
		highEndWater.transform.localScale = scale;
	}
	
	private static void SetNormalWater(GameObject anObject, bool aState)
	{
		// A missing renderer or collider is skipped.
		MeshRenderer meshRenderer = anObject.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = aState;
		}
		
		BoxCollider collider = anObject.GetComponent<BoxCollider>();
		if (collider != null)
		{
			collider.enabled = aState;
		}
	}
	
	public static void SetBlur(GameObject anObject, bool aState)
	{
		BlurOptimized[] blurOptimized =  anObject.GetComponentsInChildren<BlurOptimized>();
		foreach (BlurOptimized current in blurOptimized)
		{
			current.enabled = aState;
		}
	}
}
