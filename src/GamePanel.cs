/*
 * Runs the in-game screen: on its first enable it hides its children except backgrounds, then runs
 * a timed intro that blocks pausing, fades in, shows the viewport layouts, builds viewport panels
 * once and activates them, and reveals the branding button. Later enables only reactivate the
 * viewports. Local multiplayer gets one panel per character, otherwise one maximized panel for
 * character 0, each linked both ways with its CharacterData. Update reapplies layouts after a
 * resolution change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePanel : MonoBehaviour {

    public GameObject viewportPanelPrefab;
    public GameObject viewportPanelGameObject;
    public ViewportPanel viewportPanel;
    public List<GameObject> viewports;
    public List<ViewportPanel> viewportPanels;
    public GameObject viewportLayouts;
    public GameObject viewportLayoutMaximized;
    public GameObject viewportLayoutTop;
    public GameObject viewportLayoutBottom;
    public GameObject viewportLayoutLeft;
    public GameObject viewportLayoutRight;
    public GameObject brandingButton;
    private string manOrMonster;
    private bool manGame;
    public bool playTutorial;
    public bool resolutionChange;
    private bool viewportPanelsCreated;
    public bool sequenceInProgress;
    public bool sequenceDone;

	void OnEnable () {
        sequenceInProgress = false;
        // Only the first completed intro sets sequenceDone, so later enables skip Init and the
        // intro.
        if (!sequenceDone) {
            Init();
            StartCoroutine(GamePanelSequence());
        } else {
            ActivateViewports();
        }
    }

    private void Init() {
        manOrMonster = GameData.manOrMonster;
        // manGame becomes true for "Man"; any other value leaves it as it was, false by default.
        if (manOrMonster == "Man") {
            manGame = true;
        }
        // Children whose names contain "Background" keep their state; Background and ScreenButton
        // are then enabled explicitly.
        foreach (Transform child in transform) {
            if (!child.gameObject.name.Contains("Background")) {
                child.gameObject.SetActive(false);
            }
        }
        transform.Find("Background").gameObject.SetActive(true);
        transform.Find("ScreenButton").gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update () {
        // The local flag is cleared by SetViewportLayout, but the interface script's flag is not
        // cleared here, so while it stays set layouts are reapplied every frame.
        if (Scripts.interfaceScript.resolutionChange || resolutionChange) {
            SetViewportLayout();
        }
    }

    private IEnumerator GamePanelSequence() {
        Debug.Log("[GamePanel] GamePanelSequence started!");
        sequenceInProgress = true;
        Data.pausingAllowed = false;
        yield return new WaitForSeconds(1f);
        Scripts.interfaceScript.Fade("FadeCircleIn");
        // Waits one frame after starting the circle fade before hiding the background.
        yield return 0;
        transform.Find("Background").gameObject.SetActive(false);
        viewportLayouts.SetActive(true);
        if (!viewportPanelsCreated) {
            CreateViewports();
        }
        ActivateViewports();
        // Together with the next wait, the branding button appears 5.25 seconds after the
        // viewports activate, and only when Data.branding is not "None".
        yield return new WaitForSeconds(3f + 0.25f);
        yield return new WaitForSeconds(2f);
        if(Data.branding != "None") {
            brandingButton.SetActive(true);
        }
        sequenceInProgress = false;
        sequenceDone = true;
    }

    public void TutorialDone() {
        // Invoke runs the start one second later in scaled time.
        Invoke("TutorialDoneStartMission", 1f);
    }

    private void TutorialDoneStartMission() {
        // Only the man side starts the mission and shows the countdown; the status is shown for
        // both.
        if (manGame) {
            MissionManager.StartMission();
        }
        viewportPanel.manCountdown.SetActive(manGame);
        viewportPanel.status.SetActive(true);
    }

    public void StartMusic() {
        if (GameData.manOrMonster == "Man") {
            Scripts.audioManager.PlayMusic("GameThemeMan", Data.Shared["Misc"].d["MusicVolume"].f, -1);
        } else {
            Scripts.audioManager.PlayMusic("GameThemeMonster", Data.Shared["Misc"].d["MusicVolume"].f, -1);
        }
    }

    public void Show(GameObject go) {
        Debug.Log("[GamePanel] Show received: " + go);
        go.GetComponent<TweenPosition>().enabled = true;
        go.GetComponent<TweenPosition>().ResetToBeginning();
        go.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// Clears both lists first, so calling this again rebuilds the panels instead of adding to
    /// them.
    /// </summary>
    public void CreateViewports() {
        viewports.Clear();
        viewportPanels.Clear();
        if (GameData.localMultiplayer) {
            foreach (CharacterData characterData in CharacterManager.characters) {
                Debug.Log("[GamePanel] Building 'ViewportPanel' for: " + characterData.name + " with type: " + characterData.type + " and camera: " + characterData.camera.name);
                viewportPanelGameObject = Instantiate(viewportPanelPrefab, transform.position, transform.rotation);
                // Each panel is named from its character type, for example "ViewportManPanel".
                viewportPanelGameObject.name = "Viewport" + characterData.type + "Panel";
                viewports.Add(viewportPanelGameObject);
                ViewportPanel viewportPanel = viewportPanelGameObject.GetComponent<ViewportPanel>();
                viewportPanels.Add(viewportPanel);
                viewportPanelGameObject.transform.SetParent(transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // match the parent.
                viewportPanelGameObject.transform.localScale = Vector3.one;
                viewportPanelGameObject.SetActive(true);
                // The field ends up holding the last character's panel, which
                // TutorialDoneStartMission then uses.
                this.viewportPanel = viewportPanel;
                this.viewportPanel.characterData = characterData;
                characterData.viewPortPanel = this.viewportPanel;
            }
        } else {
            viewportPanelGameObject = Instantiate(viewportPanelPrefab, transform.position, transform.rotation);
            viewportPanelGameObject.name = "Viewport" + GameData.manOrMonster + "Panel";
            viewports.Add(viewportPanelGameObject);
            ViewportPanel viewportPanel = viewportPanelGameObject.GetComponent<ViewportPanel>();
            viewportPanels.Add(viewportPanel);
            viewportPanelGameObject.transform.SetParent(transform);
            viewportPanelGameObject.transform.localScale = Vector3.one;
            viewportPanelGameObject.SetActive(true);
            this.viewportPanel = viewportPanel;
            // Only the single-player panel gets its layout type set here; multiplayer panels keep
            // the prefab's.
            this.viewportPanel.viewportLayoutType = ViewportPanel.viewportLayoutTypes.Maximized;
            this.viewportPanel.characterData = CharacterManager.characters[0];
            CharacterManager.characters[0].viewPortPanel = this.viewportPanel;
        }
        viewportPanelsCreated = true;
    }

    private void ActivateViewports() {
        foreach (ViewportPanel viewportPanel in viewportPanels) {
            viewportPanel.gameObject.SetActive(true);
            viewportPanel.Activate();
        }
    }

    /// <summary>
    /// Forwards to every panel, then clears only this panel's own resolutionChange flag.
    /// </summary>
    public void SetViewportLayout() {
        Debug.Log("[GamePanel] SetViewportLayout called!");
        foreach (ViewportPanel viewportPanel in viewportPanels) {
            viewportPanel.SetViewportLayout();
        }
        resolutionChange = false;
    }
}
