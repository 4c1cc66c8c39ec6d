/*
 * Adds test tools that work only while a mission is active, and forwards every Unity log message
 * to TestManager. The bracket keys step Time.timeScale, and any change shows the new value on
 * screen for a short time. Pressing T toggles a camera that turns toward the first monster. The
 * log subscription lasts from enable to disable, and quitting resets TestManager.
 */
using UnityEngine;
using Rewired;

public class TestHelper : MonoBehaviour
{
    [Header("Time")]
    [ReadOnly] public float previousTimeScale;
    private bool showTimeScale = false;
    private float showTimeScaleTimer = 1f;

    [Header("Follow")]
    public bool followMonster = true;

    private void OnEnable()
    {
        // The threaded log event can fire off the main thread, so LogMessage only forwards the
        // message.
        Application.logMessageReceivedThreaded += LogMessage;
    }

    private void OnDisable()
    {
        Application.logMessageReceivedThreaded -= LogMessage;
    }

    public static void LogMessage(string logString, string stackTrace, LogType type)
    {
        TestManager.LogMessage(logString, stackTrace, type);
    }

    void Update()
    {
        if (MissionManager.missionActive) UpdateTime();
        if (MissionManager.missionActive) UpdateCamera();
    }


    /// <summary>
    /// Keys act on release. Each press moves the time scale by 0.1, or by 1.0 while LeftShift is
    /// held, clamped between 0.1 and 5. For example, at 1.0 with Shift, [ gives max(0.1, 0.0) =
    /// 0.1. previousTimeScale starts at 0, so the first update also shows the overlay.
    /// </summary>
    private void UpdateTime()
    {
        float amount = 0.1f;
        //modifier
        if (Input.GetKey(KeyCode.LeftShift)) amount *= 10;
        if (Input.GetKeyUp(KeyCode.LeftBracket)) Time.timeScale = Mathf.Max(0.1f, Time.timeScale - amount);
        if (Input.GetKeyUp(KeyCode.RightBracket)) Time.timeScale = Mathf.Min(5.0f, Time.timeScale + amount);
        if (Input.GetKeyUp(KeyCode.Backslash)) Time.timeScale = 1f;

        if(previousTimeScale != Time.timeScale)
        {
            previousTimeScale = Time.timeScale;
            showTimeScaleTimer = 1.0f;
            showTimeScale = true;
        }
    }

    /// <summary>
    /// Holding the left mouse button skips the turn. Otherwise, each frame slerps 10% of the way
    /// toward a point 30 units above the first monster.
    /// </summary>
    private void UpdateCamera()
    {
        if (Input.GetKeyUp(KeyCode.T)) followMonster = !followMonster;

        //Player input has first priority
        if (Input.GetMouseButton(0)) return;
        if (CameraManager.activeCamera == null || CharacterManager.monsters.Count == 0) return;

        if (!followMonster) return;
        Monster monster = CharacterManager.monsters[0];

        Vector3 direction = ((monster.gameObject.transform.position + new Vector3(0, 30, 0)) - CameraManager.activeCamera.transform.position).normalized;
        Quaternion targetRotation = Quaternion.LookRotation(direction);

        CameraManager.activeCamera.transform.rotation = Quaternion.Slerp(CameraManager.activeCamera.transform.rotation, targetRotation, 0.1f);
    }

    private void OnGUI()
    {
        if (showTimeScale && showTimeScaleTimer > 0.0f)
        {
            // The countdown uses Time.deltaTime, which is scaled by the time scale, so the
            // overlay's real-time length changes with the value it shows.
            showTimeScaleTimer = Mathf.Max(0.0f, showTimeScaleTimer - Time.deltaTime);
            if (showTimeScaleTimer == 0.0f) showTimeScale = false;

            GUIStyle style = new GUIStyle();
            style.normal.textColor = Color.black;
            style.fontSize = 32;
            style.fontStyle = FontStyle.Bold;

            // The black copy is drawn one pixel down and right, then the white copy on top, which
            // gives the text a drop shadow.
            GUI.TextField(new Rect(16 + 1, 16 + 1, 128, 40), Time.timeScale.ToString("F2"), style);

            style.normal.textColor = Color.white;
            GUI.TextField(new Rect(16 + 0, 16 + 0, 128, 40), Time.timeScale.ToString("F2"), style);
        }
    }


    public void DestroyHelper()
    {
        // Calling OnDisable removes the log handler at once. Removing it a second time when Unity
        // disables the component does nothing.
        OnDisable();
        Destroy(this);
    }


    private void OnApplicationQuit()
    {
        TestManager.Reset();
    }
}
