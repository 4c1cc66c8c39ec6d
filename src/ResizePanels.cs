/*
 * Scales a set of UI panels uniformly by screen width. It recomputes at Start and whenever Update
 * sees the screen size change while allowUpdate is true. UpdateInterfaceSize stores the size and
 * picks a scale by width band. SetPanelSize then applies that scale to every panel's localScale.
 */
using UnityEngine;

public class ResizePanels : MonoBehaviour
{
    public Resolution currentScreenResolution;
    public int screenWidth;
    public int screenHeight;
    public float panelSize;
    public UIPanel[] resizePanels;
    /// <summary>
    /// Setting this false freezes the scale at its last value even if the window is resized.
    /// </summary>
    public bool allowUpdate = true;

    void Start()
    {
        UpdateInterfaceSize();
    }

    void Update()
    {
        if (!allowUpdate) return;

        // Compares against the size stored by the last UpdateInterfaceSize call, so a resize
        // triggers exactly one recompute.
        if (screenWidth != Screen.width || screenHeight != Screen.height) UpdateInterfaceSize();
    }

    public void UpdateInterfaceSize()
    {
        UpdateInterfaceSize(Screen.width, Screen.height);
    }

    public void UpdateInterfaceSize(int aWidth, int aHeight)
    {
        screenWidth = aWidth;
        screenHeight = aHeight;
        currentScreenResolution = Screen.currentResolution;

        Debug.Log("Update interface size. Current width is : " + screenWidth);

        // screen width of 640-854 (480 height)
        if (screenWidth < 640) SetPanelSize(0.25f);
        // The bands do not overlap, so one SetPanelSize call fires per width. For example, 1366
        // wide falls in 1281 to 1600 and gives 0.75, while anything below 640 gives 0.25. Height
        // only splits bands whose two halves use the same value, so the scale depends on width
        // alone.
        if (screenWidth >= 640 && screenWidth <= 854) SetPanelSize(0.35f);
        // screen width of 854-960 (480 height)
        if (screenWidth > 854 && screenWidth <= 960) SetPanelSize(0.40f);
        // screen width of 960-1024 (600 height)
        if (screenWidth > 960 && screenWidth <= 1024 && screenHeight <= 600) SetPanelSize(0.5f);
        // screen width of 960-1024 (768 height)
        if (screenWidth > 960 && screenWidth <= 1024 && screenHeight > 600) SetPanelSize(0.5f);
        // screen width of 1024-1136 (768 height)
        if (screenWidth > 1024 && screenWidth <= 1136) SetPanelSize(0.5f);
        // screen width of 1136-1280 (720 height)
        if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight <= 720) SetPanelSize(0.5f);
        // screen width of 1136-1280 (800 height)
        if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight > 720) SetPanelSize(0.50f);
        // screen width of 1280-1600 (900 height)
        if (screenWidth > 1280 && screenWidth <= 1600) SetPanelSize(0.75f);
        // screen width of 1600-1920 (1080 height)
        if (screenWidth > 1600 && screenWidth <= 1920) SetPanelSize(0.75f);
        // screen width of 1920-2048 (1080 height)
        if (screenWidth > 1920 && screenWidth <= 2048) SetPanelSize(1f);
        // screen width greater than 2048
        if (screenWidth > 2048) SetPanelSize(1f);
    }

    public void SetPanelSize(float size)
    {

        Debug.Log("SetPanelSize called with size: " + size);

        panelSize = size;
        float tempSize = 1;

        // Every panel gets size on all three axes; the name switch yields a factor of 1 in every
        // case, so OptionsPanel scales like the rest.
        for (int i = 0, imax = resizePanels.Length; i < imax; i++)
        {
            UIPanel panel = resizePanels[i];

            switch (panel.gameObject.name)
            {
                case "OptionsPanel":
                    tempSize = 1;
                    break;
                default:
                    tempSize = 1;
                    break;
            }

            // This local Vector3 shadows the panelSize field, which keeps the float passed in.
            Vector3 panelSize = new Vector3(size * tempSize, size * tempSize, size * tempSize);
            panel.gameObject.transform.localScale = panelSize;
        }
    }
}
