/*
 * Rebuilds a debug text dump into a UILabel every frame while both GameData.showDebugText and
 * Data.debug are true, and hides the background and label otherwise. Each helper resets its own
 * string field to a "---" header and appends lines, each starting with "\n", read live from static
 * state in GameData, MissionManager, Scripts.inputManager, CameraManager and FPSCounter. Update
 * joins the sections with blank lines in a fixed order: game data, render, controls, then mission.
 * The mission section is added only in the "Level" scene.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour {
    
    private GameObject background;
    private GameObject labelObject;
    private UILabel label;
    private string debugText;
    private string missionInformation;
    private string renderInformation;
    private string controlsInformation;
    private string gameDataInformation;

    /// <summary>
    /// Both children "Background" and "Label" must exist; a missing one makes Find return null and
    /// the .gameObject access throw.
    /// </summary>
    void Awake() {
        background = transform.Find("Background").gameObject;
        labelObject = transform.Find("Label").gameObject;
        label = labelObject.GetComponent<UILabel>();
    }

	void Update () {
        // Requires both flags; the text is rebuilt from scratch each frame, so every value shown
        // is current rather than cached.
        if (GameData.showDebugText && Data.debug) {
            background.SetActive(true);
            labelObject.SetActive(true);
            debugText = string.Empty;
            debugText += GameDataInformation();
            debugText += "\n\n";
            debugText += RenderInformation();
            debugText += "\n\n";
            debugText += ControlsInformation();
            debugText += "\n\n";
            // Mission data is appended only when Data.scene is exactly "Level".
            if (Data.scene == "Level") {
                debugText += MissionInformation();
            }
            label.text = debugText;
        } else {
            background.SetActive(false);
            labelObject.SetActive(false);
        }
	}

    /// <summary>
    /// Reports the mission state for the side being played, with "-" lines grouping completion,
    /// timing, scoring and coin fields.
    /// </summary>
    private string MissionInformation() {
        missionInformation = "---Mission Information";
        // Any manOrMonster value other than "Man" falls through to the monster fields.
        if (GameData.manOrMonster == "Man") {
            missionInformation += "\nMan Mission: " + GameData.mission;
            missionInformation += "\nCompleted: " + MissionManager.currentMissionProgress.manCompleted;
            missionInformation += "\n-";
            missionInformation += "\nMissionActive: " + MissionManager.missionActive;
            missionInformation += "\nMissionTime: " + MissionManager.missionData.time;
            missionInformation += "\nBestTime: " + MissionManager.currentMissionProgress.manBestTime;
            missionInformation += "\nTimeToBeat: " + MissionManager.missionData.manMission.timeToBeat;
            missionInformation += "\nTimeBeaten: " + MissionManager.currentMissionProgress.manTimeBeaten;
            missionInformation += "\n-";
            missionInformation += "\nMissionScore: " + GameData.manScore;
            missionInformation += "\nPerfectScore: " + MissionManager.missionData.manMission.perfectScore;
            missionInformation += "\nPerfectScored: " + MissionManager.currentMissionProgress.manPerfectScore;
            missionInformation += "\nHighscore: " + MissionManager.currentMissionProgress.manHighscore;
            missionInformation += "\n-";
            missionInformation += "\nCoinFound: " + MissionManager.currentMissionProgress.manCoinFound;
        } else {
            missionInformation += "\nMonster Mission: " + GameData.mission;
            missionInformation += "\nCompleted: " + MissionManager.currentMissionProgress.monsterCompleted;
            missionInformation += "\n-";
            missionInformation += "\nMissionActive: " + MissionManager.missionActive;
            missionInformation += "\nMissionTime: " + MissionManager.missionData.time;
            missionInformation += "\nBestTime: " + MissionManager.currentMissionProgress.monsterBestTime;
            missionInformation += "\nTimeToBeat: " + MissionManager.missionData.monsterMission.timeToBeat;
            missionInformation += "\nTimeBeaten: " + MissionManager.currentMissionProgress.monsterTimeBeaten;
            missionInformation += "\n-";
            missionInformation += "\nMissionScore: " + GameData.monsterScore;
            missionInformation += "\nPerfectScore: " + MissionManager.missionData.monsterMission.perfectScore;
            missionInformation += "\nPerfectScored: " + MissionManager.currentMissionProgress.monsterPerfectScore;
            missionInformation += "\nHighscore: " + MissionManager.currentMissionProgress.monsterHighscore;
            missionInformation += "\n-";
            missionInformation += "\nCoinFound: " + MissionManager.currentMissionProgress.monsterCoinFound;
        }
        return missionInformation;
    }

    /// <summary>
    /// Reports screen, frame rate, quality, color space and graphics device settings.
    /// </summary>
    private string RenderInformation() {
        renderInformation = "---Render Information";
        renderInformation += "\nFullscreen: " + Screen.fullScreen;
        renderInformation += "\nResolution: " + Screen.width + " x " + Screen.height;
        renderInformation += "\nTargetFramerate: " + Application.targetFrameRate;
        renderInformation += "\nVSyncCount: " + QualitySettings.vSyncCount;
        renderInformation += "\nFrameRate:" + FPSCounter.GetFPSInfoAsString();
        // The rendering path line is left out when CameraManager.activeCamera is null.
        if (CameraManager.activeCamera != null)
            renderInformation += "\nRenderingPath: " + CameraManager.activeCamera.GetComponent<Camera>().actualRenderingPath;
        renderInformation += "\nQuality: " + Data.quality;
        renderInformation += "\nDesired color space: " + QualitySettings.desiredColorSpace;
        renderInformation += "\nActive color space: " + QualitySettings.activeColorSpace;
        renderInformation += "\nGraphics device type: " + SystemInfo.graphicsDeviceType;
        return renderInformation;
    }

    /// <summary>
    /// Reports the controllers last used by the system player and both players, the mouse position
    /// and each side's sensitivity.
    /// </summary>
    private string ControlsInformation() {
        controlsInformation = "---Controls Information";
        controlsInformation += "\nLastUsedRewiredController: " + Scripts.inputManager.lastUsedRewiredController;
        controlsInformation += "\nControllerTypeIsJoystick: " + Scripts.inputManager.controllerTypeIsJoystick;
        controlsInformation += "\nSystemPlayer LastUsedController: " + Scripts.inputManager.systemPlayerController;
        controlsInformation += "\nPlayer1 LastUsedController: " + Scripts.inputManager.player1Controller;
        controlsInformation += "\nPlayer2 LastUsedController: " + Scripts.inputManager.player2Controller;
        // Input.mousePosition is in screen pixels, so only its x and y are shown.
        controlsInformation += "\nMousePosition: " + Input.mousePosition.x + ", " + Input.mousePosition.y;
        controlsInformation += "\nManSensitivity: " + GameData.manSensitivity;
        controlsInformation += "\nMonsterSensitivity: " + GameData.monsterSensitivity;
        return controlsInformation;
    }
    
    /// <summary>
    /// Reports which side is played, the monster user, the missions and the match count; it forms
    /// the first section.
    /// </summary>
    private string GameDataInformation() {
        gameDataInformation = "---GameData Information";
        gameDataInformation += "\nManOrMonster: " + GameData.manOrMonster;
        gameDataInformation += "\nMonsterUser: " + GameData.monsterUser;
        gameDataInformation += "\nMission: " + GameData.mission;
        gameDataInformation += "\nManMission: " + GameData.manMission;
        gameDataInformation += "\nMonsterMission: " + GameData.monsterMission;
        gameDataInformation += "\nMatches: " + GameData.matches;
        return gameDataInformation;
    }
}
