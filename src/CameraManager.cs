using UnityEngine;
using UnityEngine.PostProcessing;
using System.Collections.Generic;

/// <summary>
/// Creates the player cameras and applies the "Cameras" settings, shakes, split-screen layout and
/// graphics settings to them. The first camera added is the active one.
/// </summary>
public static class CameraManager
{
	public static GameObject cameraHolder;
	public static List<GameObject> cameras = new List<GameObject>();
	public static GameObject activeCamera;
	public static CameraScript activeCameraScript;
	
	// Graphics settings, kept so cameras added later start with them.
	public static GraphicsSettings.DrawDistances drawDistance = GraphicsSettings.DrawDistances.Far;
	public static GraphicsSettings.AntiAliasingModes antiAliasing = GraphicsSettings.AntiAliasingModes.Off;
	public static GraphicsSettings.AOSettings ambientOcclusion = GraphicsSettings.AOSettings.Off;
	public static GraphicsSettings.RetroModes retroMode = GraphicsSettings.RetroModes.Off;
	public static bool bloom = false;
	public static bool depthOfField = false;
	public static bool motionBlur = false;
	
	// Used by the shakes that give no duration.
	private static float shakeDuration = 0.3f;
	
	/// <summary>
	/// Creates a camera with its CameraScript and post effects in the current graphics settings, a
	/// skybox camera linked to it and, in a level with a world ground, the underwater effect. Only
	/// the first camera hears (AudioListener).
	/// </summary>
	public static GameObject AddCamera()
	{
		GameObject holder = GameObject.Find("_Cameras");
		if(holder == null)
		{
			cameraHolder = new GameObject("_Cameras");
		}
		else
		{
			cameraHolder = holder;
		}
		RemoveDestroyedCameras();
		
		GameObject cameraObject = new GameObject("PlayerCamera" + (cameras.Count + 1));
		cameraObject.transform.parent = cameraHolder.transform;
		Camera camera = cameraObject.AddComponent<Camera>();
		// The skybox camera draws first, so this camera only clears depth.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.farClipPlane = GetFarClip(drawDistance);
		if(cameras.Count == 0) cameraObject.AddComponent<AudioListener>();
		// Each camera draws its post effects from a profile of its own.
		cameraObject.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		CameraScript cameraScript = cameraObject.AddComponent<CameraScript>();
		
		GameObject skyBox = new GameObject(cameraObject.name + "SkyBox");
		skyBox.transform.parent = cameraHolder.transform;
		skyBox.AddComponent<Camera>();
		skyBox.AddComponent<SkyBoxScript>().LinkToCamera(camera);
		cameraScript.skyBoxCamera = skyBox;
		
		// UnderWater finds the water through the world ground, so it needs a loaded world.
		GameObject ground = GameObject.Find("WorldGround1");
		if(ground != null && ground.GetComponent<MeshRenderer>() != null)
		{
			UnderWaterPostEffect underWaterEffect = cameraObject.AddComponent<UnderWaterPostEffect>().Initialize();
			cameraObject.AddComponent<UnderWater>().Initialize(underWaterEffect);
		}
		
		cameras.Add(cameraObject);
		if(activeCamera == null)
		{
			activeCamera = cameraObject;
			activeCameraScript = cameraScript;
		}
		
		SetPostEffects();
		SetCameraLayout();
		return cameraObject;
	}
	
	public static void UpdateSettings(string aSetting)
	{
		if(activeCameraScript == null) return;
		UpdateSettings(activeCamera, aSetting, activeCameraScript.targetRoot);
	}
	
	public static void UpdateSettings(string aSetting, GameObject aTarget)
	{
		UpdateSettings(activeCamera, aSetting, aTarget);
	}
	
	/// <summary>
	/// Applies the "Cameras" entry aSetting to aCamera and makes it follow aTarget, or the child of
	/// aTarget named by the entry's targetName. The entry holds "follow", "lookAt",
	/// "mouseSettings" and "cameraData" parts. The mouse angles, sensitivity and invert carry over,
	/// and so does allowInput unless the entry sets it.
	/// </summary>
	public static void UpdateSettings(GameObject aCamera, string aSetting, GameObject aTarget)
	{
		CameraScript cameraScript = GetCameraScript(aCamera);
		if(cameraScript == null) return;
		
		if(!Data.Shared["Cameras"].d.ContainsKey(aSetting))
		{
			Debug.LogWarning("[CameraManager] UpdateSettings(). Unknown camera setting " + aSetting);
			return;
		}
		Dictionary<string, DicEntry> settingData = Data.Shared["Cameras"].d[aSetting].d;
		
		CameraSettingsFollow follow = new CameraSettingsFollow();
		follow.cameraTarget = cameraScript.follow.cameraTarget;
		follow.cameraPosition = cameraScript.follow.cameraPosition;
		follow.cameraDirectionFromHelpers = cameraScript.follow.cameraDirectionFromHelpers;
		ParseSetting(settingData, "follow", aSetting, follow);
		follow.sourceFov = follow.fov;
		follow.sourceTargetOffset = follow.targetOffset;
		follow.sourcePositionOffset = follow.positionOffset;
		follow.sourceLookAtOffset = follow.lookAtOffset;
		
		// The camera holds its place until a look-at caller moves it.
		CameraSettingsLookAt lookAt = new CameraSettingsLookAt();
		lookAt.sourcePosition = aCamera.transform.position;
		ParseSetting(settingData, "lookAt", aSetting, lookAt);
		
		CameraSettingsMouse mouseSettings = new CameraSettingsMouse();
		mouseSettings.x = cameraScript.mouseSettings.x;
		mouseSettings.y = cameraScript.mouseSettings.y;
		mouseSettings.mouseSensitivity = cameraScript.mouseSettings.mouseSensitivity;
		mouseSettings.invertMouse = cameraScript.mouseSettings.invertMouse;
		ParseSetting(settingData, "mouseSettings", aSetting, mouseSettings);
		
		CameraSettingsData cameraData = new CameraSettingsData();
		cameraData.allowInput = cameraScript.cameraData.allowInput;
		ParseSetting(settingData, "cameraData", aSetting, cameraData);
		cameraData.settings = aSetting;
		
		cameraScript.follow = follow;
		cameraScript.lookAt = lookAt;
		cameraScript.mouseSettings = mouseSettings;
		cameraScript.cameraData = cameraData;
		
		string targetName = settingData.ContainsKey("targetName") ? settingData["targetName"].s : "None";
		cameraScript.targetRoot = aTarget;
		cameraScript.target = aTarget;
		// A unit root counts as the named target when it is "<targetName>_Prefab".
		if(aTarget != null && targetName != "None" && aTarget.name != targetName && aTarget.name != targetName + "_Prefab")
		{
			GameObject child = GenericFunctionsScript.FindChild(aTarget, targetName);
			if(child != null) cameraScript.target = child;
		}
		// A Man's camera starts behind him: at his spawn, a respawn, back from the introduction or
		// from a vehicle.
		if(aTarget != null && aTarget.GetComponent<Man>() != null) cameraScript.ResetNonParentedRotation();
	}
	
	/// <summary>
	/// Changes one value of the active camera: "fov" (float), "allowInput" (bool) or "target" (a
	/// GameObject or Transform, which the camera then faces like).
	/// </summary>
	public static void UpdateSetting(string aKey, object aValue)
	{
		if(activeCameraScript == null) return;
		
		switch(aKey)
		{
		case "fov":
			activeCameraScript.follow.fov = System.Convert.ToSingle(aValue);
			break;
		case "allowInput":
			activeCameraScript.cameraData.allowInput = (bool)aValue;
			break;
		case "target":
			GameObject target = aValue as GameObject;
			Transform targetTransform = aValue as Transform;
			if(targetTransform != null) target = targetTransform.gameObject;
			activeCameraScript.target = target;
			activeCameraScript.targetRoot = target;
			activeCameraScript.ResetNonParentedRotation();
			break;
		default:
			Debug.LogWarning("[CameraManager] UpdateSetting(). Unknown key " + aKey);
			break;
		}
	}
	
	/// <summary>
	/// Reads one value of the active camera, with the keys of UpdateSetting. "fov" is a boxed float.
	/// </summary>
	public static object GetSetting(string aKey)
	{
		if(activeCameraScript == null) return null;
		
		switch(aKey)
		{
		case "fov":
			return activeCameraScript.follow.fov;
		case "allowInput":
			return activeCameraScript.cameraData.allowInput;
		case "target":
			return activeCameraScript.target;
		default:
			Debug.LogWarning("[CameraManager] GetSetting(). Unknown key " + aKey);
			return null;
		}
	}
	
	public static void AllowInput(bool aState)
	{
		AllowInput(activeCamera, aState);
	}
	
	public static void AllowInput(GameObject aCamera, bool aState)
	{
		CameraScript cameraScript = GetCameraScript(aCamera);
		if(cameraScript != null) cameraScript.cameraData.allowInput = aState;
	}
	
	public static void AllowInputAll(bool aState)
	{
		foreach(GameObject camera in cameras)
		{
			AllowInput(camera, aState);
		}
	}
	
	public static void SetInvertMouse(GameObject aCamera, bool anInvert)
	{
		CameraScript cameraScript = GetCameraScript(aCamera);
		if(cameraScript != null) cameraScript.mouseSettings.invertMouse = anInvert;
	}
	
	/// <summary>
	/// Sets where depth of field focuses (1000 is far away), reached at aSpeed per second. Does
	/// nothing while depth of field is off.
	/// </summary>
	public static void SetFocusDistance(float aDistance, float aSpeed, GameObject aCamera)
	{
		if(!depthOfField) return;
		
		CameraScript cameraScript = GetCameraScript(aCamera);
		if(cameraScript != null) cameraScript.SetFocusDistance(aDistance, aSpeed);
	}
	
	public static void AddShake(Vector3 aPosition, float aRange, float aStrength)
	{
		AddShake(aPosition, aRange, Vector3.one * aStrength, shakeDuration);
	}
	
	public static void AddShake(Vector3 aPosition, float aRange, float aStrength, float aDuration)
	{
		AddShake(aPosition, aRange, Vector3.one * aStrength, aDuration);
	}
	
	public static void AddShake(Vector3 aPosition, float aRange, Vector3 anOffset)
	{
		AddShake(aPosition, aRange, anOffset, shakeDuration);
	}
	
	/// <summary>
	/// Shakes every camera whose target is within aRange of aPosition. The offset falls linearly
	/// from full at aPosition to nothing at aRange and is scaled by the camera's shake multiplier.
	/// For example range 100 at distance 25 gives three quarters of the offset.
	/// </summary>
	public static void AddShake(Vector3 aPosition, float aRange, Vector3 anOffset, float aDuration)
	{
		if(aRange <= 0f) return;
		
		foreach(GameObject camera in cameras)
		{
			CameraScript cameraScript = GetCameraScript(camera);
			if(cameraScript == null) continue;
			
			GameObject shaken = cameraScript.target != null ? cameraScript.target : camera;
			float distance = Vector3.Distance(shaken.transform.position, aPosition);
			if(distance >= aRange) continue;
			
			float strength = (1f - distance / aRange) * cameraScript.cameraData.shakeMultiplier;
			if(strength <= 0f) continue;
			
			cameraScript.AddShake(anOffset * strength, aDuration);
		}
	}
	
	/// <summary>
	/// Destroys every camera (with its skybox camera and helpers).
	/// </summary>
	public static void Reset()
	{
		foreach(GameObject camera in cameras)
		{
			if(camera != null) Object.Destroy(camera);
		}
		cameras = new List<GameObject>();
		activeCamera = null;
		activeCameraScript = null;
	}
	
	/// <summary>
	/// In local multiplayer with two or more cameras the screen is split: Horizontal stacks them
	/// (the man's camera, added first, on top), Vertical puts them side by side (the man's on the
	/// left). Otherwise every camera fills the screen.
	/// </summary>
	public static void SetCameraLayout()
	{
		RemoveDestroyedCameras();
		if(cameras.Count == 0) return;
		
		bool split = GameData.localMultiplayer && cameras.Count > 1;
		bool horizontal = split && ProfileManager.settingsData.splitscreenSettings.splitScreenView == SplitscreenSettings.SplitScreenViews.Horizontal;
		float share = 1f / cameras.Count;
		
		for(int i = 0; i < cameras.Count; i++)
		{
			Rect rect = new Rect(0f, 0f, 1f, 1f);
			if(split)
			{
				// Viewport y runs upwards, so the first camera gets the top share.
				if(horizontal) rect = new Rect(0f, 1f - (i + 1) * share, 1f, share);
				else rect = new Rect(i * share, 0f, share, 1f);
			}
			
			cameras[i].GetComponent<Camera>().rect = rect;
			CameraScript cameraScript = cameras[i].GetComponent<CameraScript>();
			if(cameraScript.skyBoxCamera != null) cameraScript.skyBoxCamera.GetComponent<Camera>().rect = rect;
		}
	}
	
	/// <summary>
	/// Sets the far clip plane of every camera, and the fog end with it.
	/// </summary>
	public static void SetDrawDistance(GraphicsSettings.DrawDistances aDrawDistance)
	{
		drawDistance = aDrawDistance;
		float farClip = GetFarClip(drawDistance);
		
		RemoveDestroyedCameras();
		foreach(GameObject camera in cameras)
		{
			camera.GetComponent<Camera>().farClipPlane = farClip;
		}
		RenderSettings.fogEndDistance = farClip;
	}
	
	public static void SetPostAntiAliasing(GraphicsSettings.AntiAliasingModes anAntiAliasing)
	{
		antiAliasing = anAntiAliasing;
		SetPostEffects();
	}
	
	public static void SetBloom(bool aState)
	{
		bloom = aState;
		SetPostEffects();
	}
	
	public static void SetAO(GraphicsSettings.AOSettings anAmbientOcclusion)
	{
		ambientOcclusion = anAmbientOcclusion;
		SetPostEffects();
	}
	
	/// <summary>
	/// Switching depth of field off puts the focus of every camera back to far away.
	/// </summary>
	public static void SetDepthOfField(bool aState)
	{
		depthOfField = aState;
		SetPostEffects();
		if(depthOfField) return;
		
		RemoveDestroyedCameras();
		foreach(GameObject camera in cameras)
		{
			CameraScript cameraScript = camera.GetComponent<CameraScript>();
			cameraScript.SetFocusDistance(1000f, 0f);
			cameraScript.focusDistance = 1000f;
		}
	}
	
	public static void SetMotionBlur(bool aState)
	{
		motionBlur = aState;
		SetPostEffects();
	}
	
	public static void SetFog(bool aState)
	{
		RenderSettings.fog = aState;
	}
	
	public static void SetRetro(GraphicsSettings.RetroModes aRetroMode)
	{
		retroMode = aRetroMode;
		SetPostEffects();
	}
	
	/// <summary>
	/// Sets the post effects on every camera's profile, where its drawing reads them, and the retro
	/// mode on its CameraScript. Anti-aliasing Low, Medium and High are the FXAA presets
	/// Performance, Default and Quality (the same numbers); ambient occlusion Normal takes 10
	/// samples, High 16.
	/// </summary>
	private static void SetPostEffects()
	{
		RemoveDestroyedCameras();
		foreach(GameObject camera in cameras)
		{
			PostProcessingProfile profile = camera.GetComponent<PostProcessingBehaviour>().profile;
			profile.antialiasing.enabled = antiAliasing != GraphicsSettings.AntiAliasingModes.Off;
			AntialiasingModel.Settings antialiasingSettings = profile.antialiasing.settings;
			antialiasingSettings.fxaaSettings.preset = (AntialiasingModel.FxaaPreset)antiAliasing;
			profile.antialiasing.settings = antialiasingSettings;
			profile.ambientOcclusion.enabled = ambientOcclusion != GraphicsSettings.AOSettings.Off;
			AmbientOcclusionModel.Settings ambientOcclusionSettings = profile.ambientOcclusion.settings;
			ambientOcclusionSettings.sampleCount = ambientOcclusion == GraphicsSettings.AOSettings.High ? AmbientOcclusionModel.SampleCount.High : AmbientOcclusionModel.SampleCount.Medium;
			profile.ambientOcclusion.settings = ambientOcclusionSettings;
			profile.bloom.enabled = bloom;
			profile.depthOfField.enabled = depthOfField;
			profile.motionBlur.enabled = motionBlur;
			camera.GetComponent<CameraScript>().retroMode = retroMode;
		}
	}
	
	private static CameraScript GetCameraScript(GameObject aCamera)
	{
		if(aCamera == null) return null;
		return aCamera.GetComponent<CameraScript>();
	}
	
	private static void ParseSetting(Dictionary<string, DicEntry> aSettingData, string aPart, string aSetting, object aTarget)
	{
		if(!aSettingData.ContainsKey(aPart)) return;
		GenericFunctionsScript.ParseDictionaryToClass(aSettingData[aPart].d, aSetting, aTarget);
	}
	
	/// <summary>
	/// A scene change destroys the cameras without a Reset; they are dropped here, and the next
	/// camera left (or added) becomes the active one.
	/// </summary>
	private static void RemoveDestroyedCameras()
	{
		List<GameObject> remaining = new List<GameObject>();
		foreach(GameObject camera in cameras)
		{
			if(camera != null) remaining.Add(camera);
		}
		cameras = remaining;
		
		if(activeCamera == null)
		{
			activeCamera = cameras.Count > 0 ? cameras[0] : null;
			activeCameraScript = activeCamera != null ? activeCamera.GetComponent<CameraScript>() : null;
		}
	}
	
	private static float GetFarClip(GraphicsSettings.DrawDistances aDrawDistance)
	{
		switch(aDrawDistance)
		{
		case GraphicsSettings.DrawDistances.Near:
			return 600f;
		case GraphicsSettings.DrawDistances.Medium:
			return 1200f;
		default:
			return 2400f;
		}
	}
}
