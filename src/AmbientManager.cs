using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mission lighting. Styles are entries of the shared "Ambients" table: "Day" (bool) plus the
/// optional "sunColor", "sunIntensity", "sunRotation", "ambientColor", "backgroundColor" and
/// "particles". Colours are [r, g, b] lists, either 0-1 or 0-255.
/// </summary>
public static class AmbientManager
{
	public static Light sunLight;
	// The sun's intensity on the Light scale (0 to 8) after the style was applied.
	public static float ambientLightIntensity = 1f;
	public static string ambientStyle = "None";
	public static GameObject ambientParticles;
	
	/// <summary>
	/// Returns the style's entry. A style missing from the table, such as the mission default
	/// "None", is plain daylight: only "Day" = true.
	/// </summary>
	public static Dictionary<string, DicEntry> GetAmbientStyle(string aStyle)
	{
		if(Data.Shared.ContainsKey("Ambients") && Data.Shared["Ambients"].d.ContainsKey(aStyle))
		{
			return Data.Shared["Ambients"].d[aStyle].d;
		}
		
		Dictionary<string, DicEntry> daylight = new Dictionary<string, DicEntry>();
		DicEntry day = new DicEntry("True");
		day.b = true;
		daylight["Day"] = day;
		return daylight;
	}
	
	/// <summary>
	/// Lights the mission: the sun (the scene's "SunLight", created when the world has none), the
	/// ambient colour, the cameras' background and the ambient particles that follow the active
	/// camera.
	/// </summary>
	public static void SetAmbientStyle(string aStyle)
	{
		Debug.Log("[AmbientManager] SetAmbientStyle(). Style is: " + aStyle);
		
		ambientStyle = aStyle;
		Dictionary<string, DicEntry> style = GetAmbientStyle(aStyle);
		
		GameObject sun = GameObject.Find("SunLight");
		if(sun == null)
		{
			sun = new GameObject("SunLight");
			sun.AddComponent<Light>().type = LightType.Directional;
		}
		sunLight = sun.GetComponent<Light>();
		
		if(style.ContainsKey("sunColor")) sunLight.color = GetColor(style["sunColor"]);
		if(style.ContainsKey("sunIntensity")) sunLight.intensity = style["sunIntensity"].f;
		if(style.ContainsKey("sunRotation")) sun.transform.eulerAngles = GetVector3(style["sunRotation"]);
		ambientLightIntensity = sunLight.intensity;
		// The same rule as the shadow setting: only Off turns the sun's shadows off.
		sunLight.shadows = ProfileManager.settingsData.graphicsSettings.shadows == GraphicsSettings.ShadowSettings.Off ? LightShadows.None : LightShadows.Hard;
		
		if(style.ContainsKey("ambientColor")) RenderSettings.ambientLight = GetColor(style["ambientColor"]);
		if(style.ContainsKey("backgroundColor"))
		{
			Color background = GetColor(style["backgroundColor"]);
			foreach(GameObject camera in CameraManager.cameras)
			{
				if(camera != null) camera.GetComponent<Camera>().backgroundColor = background;
			}
		}
		
		if(ambientParticles != null) Object.Destroy(ambientParticles);
		ambientParticles = null;
		if(style.ContainsKey("particles") && style["particles"].s != "None")
		{
			ambientParticles = Loader.LoadGameObject("Effects/Ambient/" + style["particles"].s + "_PS");
			if(ambientParticles != null)
			{
				ambientParticles.AddComponent<AmbientParticles>().Initialize(CameraManager.activeCamera);
			}
		}
	}
	
	private static Color GetColor(DicEntry anEntry)
	{
		Vector3 rgb = GetVector3(anEntry);
		// Values above 1 mean the colour is written as 0-255.
		if(rgb.x > 1f || rgb.y > 1f || rgb.z > 1f) rgb *= 1f / 255f;
		return new Color(rgb.x, rgb.y, rgb.z, 1f);
	}
	
	private static Vector3 GetVector3(DicEntry anEntry)
	{
		Vector3 vector = Vector3.zero;
		if(anEntry.l == null) return vector;
		if(anEntry.l.Count > 0) vector.x = anEntry.l[0].f;
		if(anEntry.l.Count > 1) vector.y = anEntry.l[1].f;
		if(anEntry.l.Count > 2) vector.z = anEntry.l[2].f;
		return vector;
	}
}
