using UnityEngine;

/// <summary>
/// All player settings, one object per options category. SettingsPanel edits the objects and
/// assigns them back; ProfileManager saves and loads them as a whole.
/// </summary>
[System.Serializable]
public class SettingsData
{
	public GameSettings gameSettings = new GameSettings();
	public ControlsSettings controlsSettings = new ControlsSettings();
	public AudioGameSettings audioSettings = new AudioGameSettings();
	public VideoSettings videoSettings = new VideoSettings();
	public GraphicsSettings graphicsSettings = new GraphicsSettings();
	public SplitscreenSettings splitscreenSettings = new SplitscreenSettings();

	/// <summary>
	/// Named thresholds on the graphics settings.
	/// </summary>
	public static class GraphicsData
	{
		public static class Shadows
		{
			/// <summary>Settings above this cast shadows: every one but Off.</summary>
			public const GraphicsSettings.ShadowSettings Very_Low = GraphicsSettings.ShadowSettings.Off;
		}
	}
}
