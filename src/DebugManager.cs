/*
 * Each frame forces the debug and FPS panels active and lets the backquote key toggle the debug
 * text.
 */
using UnityEngine;

[System.Serializable]
public class DebugManager
{
    public void Initialize()
    {

    }

    public void Update()
    {
        if (!Scripts.interfaceScript.debugPanel.activeSelf) { Scripts.interfaceScript.debugPanel.SetActive(true); }
        if (!Scripts.interfaceScript.fpsPanel.activeSelf) { Scripts.interfaceScript.fpsPanel.SetActive(true); }
        // Checked first, so a press with left shift held toggles only the FPS counter.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.BackQuote))
        {
            GameData.showFPSCounter = !GameData.showFPSCounter;
        }
        else if (Input.GetKeyUp(KeyCode.BackQuote))
        {
            GameData.showDebugText = !GameData.showDebugText;
        }
    }
}
