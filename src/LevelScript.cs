using UnityEngine;

/// <summary>
/// The script of the Level scene. Awake registers it as Scripts.levelScript; Start builds the
/// mission chosen in GameData.mission and opens the game panel, whose viewports start the mission.
/// It also pauses and resumes the game for the input manager and the pause panel.
/// </summary>
public class LevelScript : MonoBehaviour
{
	private float timeScaleBeforePause = 1;

	void Awake()
	{
		Scripts.levelScript = this;
		Data.scene = "Level";
	}

	/// <summary>
	/// Start runs after every Awake of the scene, so the interface is registered by now.
	/// </summary>
	void Start()
	{
		Debug.Log("[LevelScript] Start. Setting up mission: " + GameData.mission);
		Data.pause = false;
		// Test mode: the test manager clears the finished mission's errors and sounds (the first
		// mission only arms it); the old level's OnDestroy has reset its managers.
		if (TestManager.testMode) TestManager.ResetForNextMission();
		MissionManager.SetupMission(GameData.mission);
		Scripts.interfaceScript.gamePanel.SetActive(true);
	}

	/// <summary>
	/// Leaving the level clears the mission's managers, now that the level's objects are gone.
	/// </summary>
	void OnDestroy()
	{
		MissionManager.FullReset();
	}

	/// <summary>
	/// Time stands still while paused. The game panel is hidden so the input manager frees the
	/// cursor for the pause panel.
	/// </summary>
	public void PauseGame()
	{
		Debug.Log("[LevelScript] PauseGame called.");
		Data.pause = true;
		timeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0;
		Scripts.interfaceScript.gamePanel.SetActive(false);
		Scripts.interfaceScript.pausePanel.SetActive(true);
	}

	public void UnPauseGame()
	{
		Debug.Log("[LevelScript] UnPauseGame called.");
		Data.pause = false;
		Time.timeScale = timeScaleBeforePause;
		Scripts.interfaceScript.pausePanel.SetActive(false);
		Scripts.interfaceScript.gamePanel.SetActive(true);
	}
}
