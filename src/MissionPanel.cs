using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission map of one side. The map holds one button per mission, named after the mission
/// ("Mission3"), each with "Locked" and "Completed" children. Pressing an unlocked one starts the
/// mission through InterfaceScript.OnButton.
/// </summary>
public class MissionPanel : MonoBehaviour
{
	/// <summary>"Man" or "Monster".</summary>
	public string manOrMonster = "Man";
	public GameObject map;

	void OnEnable()
	{
		UpdateMap();
	}

	/// <summary>
	/// Only available missions are shown; locked ones carry the lock and completed ones the
	/// completed mark of this side.
	/// </summary>
	public void UpdateMap()
	{
		bool manMap = manOrMonster == "Man";
		List<string> availableMissions = manMap ? GameData.availableManMissions : GameData.availableMonsterMissions;
		List<string> unlockedMissions = manMap ? GameData.unlockedManMissions : GameData.unlockedMonsterMissions;

		foreach (Transform mission in map.transform)
		{
			mission.gameObject.SetActive(availableMissions.Contains(mission.name));
			if (!mission.gameObject.activeSelf) continue;

			// "Mission" is 7 characters, so "Mission12" gives 12.
			MissionProgressData progress = MissionManager.GetMissionProgress(int.Parse(mission.name.Substring(7)));
			mission.Find("Locked").gameObject.SetActive(!unlockedMissions.Contains(mission.name));
			mission.Find("Completed").gameObject.SetActive(manMap ? progress.manCompleted : progress.monsterCompleted);
		}
	}
}
