using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Display options for the options screen's Video tab; each setter stores the value, mirrors it
/// into Data and applies it to the screen at once.
/// </summary>
[System.Serializable]
public class VideoSettings {

    /// <summary>
    /// Properties the options screen leaves out; rebuilt by UpdateIgnoreList.
    /// </summary>
    [System.NonSerialized] public List<string> ignoreItems = new List<string>();
    /// <summary>The values offered for resolution, "width" + "x" + "height": the display's modes.</summary>
    [System.NonSerialized] public List<string> resolutions = new List<string>();
    /// <summary>The values offered for framerate.</summary>
    [System.NonSerialized] public List<string> framerates = new List<string>{"30", "60", "120", "144", "Unlimited"};

    [SerializeField][ReadOnly] private bool Fullscreen = true;
    [SerializeField][ReadOnly] private string Resolution;
    [SerializeField][ReadOnly] private string Framerate = "Unlimited";
    [SerializeField][ReadOnly] private bool VSync = true;

    /// <summary>
    /// The display's modes are offered once per size, whatever their refresh rates. The
    /// resolution starts as the screen's own, which is also offered in the list.
    /// </summary>
    public VideoSettings()
    {
        foreach (UnityEngine.Resolution mode in Screen.resolutions)
        {
            string size = mode.width + "x" + mode.height;
            if (!resolutions.Contains(size))
            {
                resolutions.Add(size);
            }
        }
        Resolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
        if (!resolutions.Contains(Resolution))
        {
            resolutions.Add(Resolution);
        }
    }

    /// <summary>Switches between fullscreen and a window</summary>
    public bool fullscreen
    {
        get { return Fullscreen; }
        set { Fullscreen = value; if (Screen.fullScreen != Fullscreen) Options.ToggleFullScreen(); }
    }

    /// <summary>Sets the fullscreen resolution, e.g. '1920x1080'. A value that is no size is stored but not applied.</summary>
    public string resolution
    {
        get { return Resolution; }
        set { Resolution = value; SetResolution(); }
    }

    /// <summary>Caps the frame rate, e.g. '60', or 'Unlimited'. The cap is not used while vSync is on.</summary>
    public string framerate
    {
        get { return Framerate; }
        set { Framerate = value; SetFramerate(); }
    }

    /// <summary>Waits for the screen's refresh on every frame</summary>
    public bool vSync
    {
        get { return VSync; }
        set { VSync = value; SetVSync(); }
    }

    private void SetResolution()
    {
        string[] size = (Resolution ?? string.Empty).Split('x');
        int width, height;
        if (size.Length != 2 || !int.TryParse(size[0], out width) || !int.TryParse(size[1], out height))
        {
            Debug.LogWarning("[VideoSettings] Not a resolution: " + Resolution);
            return;
        }
        Data.fullScreenWidth = width;
        Data.fullScreenHeight = height;
        if (Screen.fullScreen)
        {
            Screen.SetResolution(width, height, true);
        }
    }

    private void SetFramerate()
    {
        int rate;
        Data.targetFrameRate = int.TryParse(Framerate, out rate) ? rate : -1;
        Application.targetFrameRate = Data.targetFrameRate;
    }

    /// <summary>
    /// The framerate row shows or hides with vSync, so an open Video tab is rebuilt.
    /// </summary>
    private void SetVSync()
    {
        Data.vSyncCount = VSync ? 1 : 0;
        QualitySettings.vSyncCount = Data.vSyncCount;
        if (Scripts.interfaceScript != null && Scripts.interfaceScript.settingsPanel != null && Scripts.interfaceScript.settingsPanel.activeInHierarchy)
        {
            Scripts.interfaceScript.settingsPanel.GetComponent<SettingsPanel>().BuildSettingsItems("Video");
        }
    }

    /// <summary>
    /// Hides the framerate while vSync is on, since the screen's refresh then sets the rate.
    /// </summary>
    public void UpdateIgnoreList() {
        ignoreItems.Remove("framerate");
        if (VSync)
        {
            ignoreItems.Add("framerate");
        }
    }
}
