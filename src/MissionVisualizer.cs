/*
 * Advances the active mission's clock by real frame time in whole milliseconds, keeping the
 * leftover fraction in msRemainder so no time is lost across frames.
 */
using UnityEngine;

public class MissionVisualizer : MonoBehaviour
{
    public MissionData mission;
    public MissionProgressData currentMissionProgress;
    public System.Collections.Generic.List<MissionProgressData> missionProgress;
    private float msRemainder;

    public void Initialize()
    {
    }

    void Update()
    {
        // While paused the method returns before any time is added, so paused time never reaches
        // the mission clock.
        if (Data.pause)
            return;

        if (MissionManager.missionActive)
        {
            // Adds whole milliseconds per frame; the fraction is carried to the next frame.
            float lMs = Time.deltaTime * 1000.0f + msRemainder;
            // For example, 16.7 ms this frame adds 16 and carries 0.7; the next 16.7 ms becomes
            // 17.4, adding 17 and carrying 0.4.
            int lTemp = (int)lMs;
            msRemainder = lMs - lTemp;
            MissionManager.missionData.time += lTemp;
        }
    }
}
