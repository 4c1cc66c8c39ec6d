using UnityEngine;

/// <summary>
/// Shows the loaded profile and settings on the persistent "_Profile" object. The same instances
/// ProfileManager holds, not copies.
/// </summary>
public class ProfileVisualizer : MonoBehaviour {

	public ProfileData profileData = null;
	public SettingsData settingsData = null;
}
