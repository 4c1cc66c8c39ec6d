using UnityEngine;

public class MissionVisualizer : MonoBehaviour
{
    public MissionData mission;
    public MissionProgressData currentMissionProgress;
    public System.Collections.Generic.List<MissionProgressData> missionProgress;

    public void Initialize()
    {
    }

    void Update()
    {
        if (Data.pause)
            return;

        if (MissionManager.missionActive)
        {
            // Adds whole milliseconds per frame: a 0.0167 s frame adds 16, the fraction dropped.
            int lTemp = (int)(Time.deltaTime * 1000.0f);
            MissionManager.missionData.time += lTemp;
        }
    }
}
