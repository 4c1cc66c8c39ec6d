using UnityEngine;
using System.Collections.Generic;
using System;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Graphics options; every setter applies its effect at once and then recomputes the overall
/// quality, so a manual change turns Quality into Custom unless it happens to match a preset.
/// </summary>
[Serializable]
public class GraphicsSettings {
	
	/// <summary>Types of draw distance</summary>
	public enum DrawDistances { Near, Medium, Far }
    /// <summary>Types of shadow settings</summary>
    public enum ShadowSettings { Off, Low, Medium, High }
    /// <summary>Types of particle settings</summary>
    public enum ParticleSettings {Low, Medium, High}
	/// <summary>Types of anti-aliasing modes</summary>
    public enum AntiAliasingModes { Off, Low, Medium, High }
	/// <summary>The graphics qualities available. Custom will be set if settings are changed from within the options screen. Low, Medium and High set the graphics settings to preset values.</summary>
	public enum Qualities {Custom, Low, Medium, High}
	/// <summary>Types of water quality</summary>
	public enum WaterQualities {Low, Medium, High, Ultra}
	/// <summary>Types of AO setting</summary>
	public enum AOSettings { Off, Normal, High }
	/// <summary>List of available retro effects</summary>
	public enum RetroModes {Off, Default, GameBoy, AppleII, C64, Atari2600, BlackWhite, CGA, CGA1, CGA2, GrayScale, Sepia, MSX, NES }
	
	/// <summary>Options that can be set in the menu</summary>

	[SerializeField] [ReadOnly] private Qualities Quality = Qualities.Medium;
	/// <summary>
	/// These defaults plus AmbientOcclusion's default Off differ from the Medium preset (Normal),
	/// so a fresh profile starts as Medium by label without matching it.
	/// </summary>
	[SerializeField] [ReadOnly] private DrawDistances DrawDistance = DrawDistances.Medium;
	[SerializeField] [ReadOnly] private ShadowSettings Shadows = ShadowSettings.Medium;
	[SerializeField] [ReadOnly] private AntiAliasingModes AntiAliasing = AntiAliasingModes.Medium;
	[SerializeField] [ReadOnly] private bool Bloom = true;
	[SerializeField] [ReadOnly] private AOSettings AmbientOcclusion;
	[SerializeField] [ReadOnly] private bool DepthOfField = false;
	[SerializeField] [ReadOnly] private bool MotionBlur = false;
	[SerializeField] [ReadOnly] private WaterQualities WaterQuality = WaterQualities.Medium;
	[SerializeField] [ReadOnly] private bool Fog = true;
	[SerializeField] [ReadOnly] private RetroModes RetroMode = RetroModes.Default;
    [HideInInspector] public List<string> ignoreItems = new List<string>();

    public GraphicsSettings()
    {
    }
    
    /// <summary>Sets the overall graphics quality. Low / Medium / High sets the other settings to the presets for that quality level.
	/// If any of the other settings are changed, the quality setting will be set to 'Custom'</summary>
	public Qualities quality
	{
		get {return Quality;}
		// The field is assigned before SetQuality, but each preset property it sets runs
		// GetQuality, which rewrites Quality from the resulting combination.
		set {Quality = value; SetQuality(Quality);}
    }

	/// <summary>Sets the draw distance to near / medium / far</summary>
	public DrawDistances drawDistance
	{
		get {return DrawDistance;}
		set {DrawDistance = value; SetDrawDistance();}
    }

	/// <summary>Sets the shadow quality to off / low / medium / high</summary>
	public ShadowSettings shadows
	{
		get {return Shadows;}
		set {Shadows = value; SetShadowSetting();}
    }

	/// <summary>Sets the anti-aliasing level to off / low / medium / high</summary>
	public AntiAliasingModes antialiasing
	{
		get {return AntiAliasing;}
		set {AntiAliasing = value; SetAntiaAliasingMode();}
    }

	/// <summary>Enables / disables bloom</summary>
	public bool bloom
	{
		get {return Bloom;}
		set {Bloom = value; SetBloom();}
    }

	/// <summary>Sets the ambient occlusion level to off / normal / high</summary>
	public AOSettings ambientOcclusion
	{
		get {return AmbientOcclusion;}
		set {AmbientOcclusion = value; SetAO();}
    }
    
	/// <summary>Enables / disables depth of field</summary>
	public bool depthOfField
	{
		get {return DepthOfField;}
		set {DepthOfField = value; SetDepthOfField();}
    }
	
	/// <summary>Enables / disables motion blur effect</summary>
	public bool motionBlur
	{
		get {return MotionBlur;}
		set {MotionBlur = value; SetMotionBlur();}
    }
	
	/// <summary>Sets the water quality to low / medium / high / ultra</summary>
	public WaterQualities waterQuality
	{
		get {return WaterQuality;}
		set {WaterQuality = value; SetWaterQuality();}
    }

	/// <summary>Enables / disables the fog effect</summary>
	public bool fog
	{
		get {return Fog;}
		set {Fog = value; SetFog();}
    }
	
	/// <summary>Sets the retro post-processing effect</summary>
	public RetroModes retroMode
	{
		get {return RetroMode;}
		set {RetroMode = value; SetRetroEffect();}
    }

	/// <summary>
	/// Derives Quality from the current values; depth of field and motion blur are not checked, so
	/// toggling them never changes the preset shown.
	/// </summary>
	private void GetQuality() {
		// Custom is the fallback when none of the three preset combinations match below.
		Quality = Qualities.Custom;
		
		if (DrawDistance == DrawDistances.Near &&
				Shadows == ShadowSettings.Low &&
				AntiAliasing == AntiAliasingModes.Off &&
				WaterQuality == WaterQualities.Low &&
				AmbientOcclusion == AOSettings.Off &&
				RetroMode == RetroModes.Default &&
				Bloom == false &&
				Fog == false)
			{
			Quality = Qualities.Low;
		}
		
		if (DrawDistance == DrawDistances.Medium &&
				Shadows == ShadowSettings.Medium &&
				AntiAliasing == AntiAliasingModes.Off &&
				WaterQuality == WaterQualities.Medium &&
				AmbientOcclusion == AOSettings.Normal &&
				RetroMode == RetroModes.Default &&
				Bloom == true &&
				Fog == true)
			{
			Quality = Qualities.Medium;
		}
		
		if (DrawDistance == DrawDistances.Far &&
				Shadows == ShadowSettings.High &&
				AntiAliasing == AntiAliasingModes.Off &&
				WaterQuality == WaterQualities.High &&
				AmbientOcclusion == AOSettings.High &&
				RetroMode == RetroModes.Default &&
				Bloom == true &&
				Fog == true)
			{
			Quality = Qualities.High;
		}

		// Only when the interface exists, i.e. the options screen can be open, is the Quality row
		// refreshed.
		if (Scripts.interfaceScript != null) {
			GameObject qualityItem = GameObject.Find("Quality");
			Scripts.interfaceScript.settingsPanel.GetComponent<SettingsPanel>().UpdateItem(qualityItem, "Reset");
		}

	}
	
	/// <summary>
	/// Assigns through the public properties so every effect is applied; each assignment also
	/// recomputes Quality.
	/// </summary>
	private void SetQuality(Qualities aQuality) {
		switch (aQuality)
		{
		case Qualities.Low:
			//set draw distance
			drawDistance = DrawDistances.Near;
			//set shadows to low
			shadows = ShadowSettings.Low;
			//turn off anti-aliasing
			antialiasing = AntiAliasingModes.Off;
			//set water quality to low
			waterQuality = WaterQualities.Low;
			//turn off ambient occlusion
			ambientOcclusion = AOSettings.Off;
			//turn off effects
			retroMode = RetroModes.Default;
            // Chained assignment sets motionBlur first, then depthOfField to the same value.
            depthOfField = motionBlur = false;
            fog = bloom = false;
			break;
		case Qualities.Medium:
			//set draw distance
			drawDistance = DrawDistances.Medium;
			//set shadows to medium
			shadows = ShadowSettings.Medium;
			//turn off anti-aliasing
			antialiasing = AntiAliasingModes.Off;
			//set water quality to medium
			waterQuality = WaterQualities.Medium;
			//set ambient occlusion to normal
			ambientOcclusion = AOSettings.Normal;
			//turn on simple post effects
			retroMode = RetroModes.Default;
            depthOfField = motionBlur = false;
            fog = bloom = true;
            break;	
		case Qualities.High:
			//set draw distance
			drawDistance = DrawDistances.Far;
			//set shadows to high
			shadows = ShadowSettings.High;
			//turn off anti-aliasing
			antialiasing = AntiAliasingModes.Off;
			//set water quality to high
			waterQuality = WaterQualities.High;
			//set ambient occlusion to high
			ambientOcclusion = AOSettings.High;
			//turn on simple post effects
			retroMode = RetroModes.Default;
            depthOfField = motionBlur = true;
            fog = bloom = true;
            break;	
		// Custom leaves all individual settings as they are.
		case Qualities.Custom:
			break;	
		}

		// Rebuilds the graphics panel so the changed preset values show.
		if (Scripts.interfaceScript != null) {
			Scripts.interfaceScript.settingsPanel.GetComponent<SettingsPanel> ().BuildSettingsItems ("Graphics");
		}
	}
	
	private void SetDrawDistance() {
		CameraManager.SetDrawDistance(drawDistance);
		GetQuality();
	}
	
	private void SetShadowSetting() {
		// Sun light may be absent (e.g. outside a level); shadow quality settings are still
		// applied globally.
		Light light = AmbientManager.sunLight;
		switch (shadows)
		{
		// Off only disables the sun's shadows and leaves the previous QualitySettings values in
		// place.
		case ShadowSettings.Off:
			if (light != null)
				AmbientManager.sunLight.shadows = LightShadows.None;
			break;
		case ShadowSettings.Low:
			if (light != null)
				AmbientManager.sunLight.shadows = LightShadows.Hard;
			QualitySettings.shadowResolution = ShadowResolution.Low;
			QualitySettings.shadowProjection = ShadowProjection.StableFit;
			QualitySettings.shadowDistance = 100f;
			QualitySettings.shadowNearPlaneOffset = 2f;
			// Four cascades; the split vector gives the first three boundaries as fractions of
			// shadowDistance, e.g. Low at 100 splits near 5, 15 and 50 units.
			QualitySettings.shadowCascades = 4;
			QualitySettings.shadowCascade4Split = new Vector3(0.049686f, 0.150192f, 0.503065f);
			break;
		case ShadowSettings.Medium:
			if (light != null)
				AmbientManager.sunLight.shadows = LightShadows.Hard;
			QualitySettings.shadowResolution = ShadowResolution.Medium;
			QualitySettings.shadowProjection = ShadowProjection.StableFit;
			QualitySettings.shadowDistance = 200f;
			QualitySettings.shadowNearPlaneOffset = 2f;
			QualitySettings.shadowCascades = 4;
			QualitySettings.shadowCascade4Split = new Vector3(0.049686f, 0.2f, 0.466667f);
			break;
		case ShadowSettings.High:
			if (light != null)
				AmbientManager.sunLight.shadows = LightShadows.Hard;
			QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
			QualitySettings.shadowProjection = ShadowProjection.StableFit;
			QualitySettings.shadowDistance = 300f;
			QualitySettings.shadowNearPlaneOffset = 2f;
			QualitySettings.shadowCascades = 4;
			// High uses a tighter first cascade than Medium: about 7.4 of 300 units instead of 9.9
			// of 200.
			QualitySettings.shadowCascade4Split = new Vector3(0.024782f, 0.2f, 0.466667f);
			break;
		}
		// Lights and destructibles cache shadow setup, so they are refreshed after the change.
		LightManager.UpdateLightPool();
		DestructibleManager.UpdateShadowSettings();
		GetQuality();
	}
	
	private void SetAntiaAliasingMode() {
		CameraManager.SetPostAntiAliasing(antialiasing);
		GetQuality();
	}
	
	private void SetBloom() {
		CameraManager.SetBloom(bloom);
		GetQuality();
	}

	private void SetAO() {
		CameraManager.SetAO(ambientOcclusion);
		GetQuality();
	}
	
	private void SetDepthOfField() {
		CameraManager.SetDepthOfField(depthOfField);
		GetQuality();
	}
	
	private void SetMotionBlur() {
		CameraManager.SetMotionBlur(motionBlur);
		GetQuality();
	}

	private void SetWaterQuality() {
		Options.SetHighEndWater(waterQuality);
		GetQuality();
	}

	private void SetFog() {
		CameraManager.SetFog(fog);
		GetQuality();
	}

	private void SetRetroEffect() {
		CameraManager.SetRetro(retroMode);
		GetQuality();
	}
    
    /// <summary>
    /// Nothing to hide among graphics options; kept so every settings class offers the same method.
    /// </summary>
    public void UpdateIgnoreList() {
		
    }
	
}
