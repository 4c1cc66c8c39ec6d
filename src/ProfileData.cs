using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved user profile besides the globals: the player's monsters, the progress per mission and
/// the unlocked retro modes. Null or empty lists make MonsterBuilder and MissionManager build their
/// defaults.
/// </summary>
[System.Serializable]
public class ProfileData
{
	public ProfileGameData profileGameData = new ProfileGameData();
	public List<MonsterData> monsterData = new List<MonsterData>();
	public List<MissionProgressData> missionProgress = new List<MissionProgressData>();

	/// <summary>
	/// Unlocks kept outside the globals.
	/// </summary>
	[System.Serializable]
	public class ProfileGameData
	{
		/// <summary>
		/// GraphicsSettings.RetroModes names; never empty, it is the list the retroMode option offers.
		/// </summary>
		public List<string> unlockedRetroModes = new List<string>{"Off", "Default"};
	}
}
