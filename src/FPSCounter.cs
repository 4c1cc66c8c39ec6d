/*
 * Measures frames per second over fixed windows of real time and keeps the minimum, maximum,
 * latest and average readings in shared static state. Update is meant to run once per frame and
 * initializes itself on its first call; GetFPSInfoAsString formats whatever has been collected so
 * far.
 */
using UnityEngine;

public static class FPSCounter
{
    public static int min = int.MaxValue;
    public static int max = 0;
    public static int now = 0;
    private static int tally = 0;
    private static int entries = 0;

    private static float maxInterval = 100;
    private static float timePeriod = 500;
    private static int frameCount = 0;

    private static float milliseconds = 100;
    private static float nextMilliseconds;
    private static float frameInterval = 100;

    private static string text = string.Empty;

    private static bool initialized = false;

    public static void Initialize()
    {
        min = int.MaxValue;
        // The first measuring window closes timePeriod (500 ms) after the stored timestamp.
        nextMilliseconds = milliseconds + timePeriod;

        text = "FPS Counter initializing...";

        initialized = true;
    }

    public static void Update()
    {
        if (!initialized)
        {
            Initialize();
        }

        frameInterval = (Time.realtimeSinceStartup * 1000 - milliseconds + frameInterval) * 0.5f;

        if (frameInterval > maxInterval)
        {
            frameInterval = maxInterval;
        }

        if (frameInterval < 1.0f)
        {
            frameInterval = 1.0f;
        }

        milliseconds = Time.realtimeSinceStartup * 1000;

        frameCount++;
        if (milliseconds > nextMilliseconds)
        {
            // Divides frames by the time since the window opened; e.g. 30 frames with milliseconds
            // 1510 and nextMilliseconds 1500 give 30 / 510 * 1000 = 58.
            now = (int)(frameCount / (milliseconds - nextMilliseconds + timePeriod) * 1000);

            nextMilliseconds = milliseconds + timePeriod;
            frameCount = 0;

            // min only changes once max holds an earlier sample, so the first window sets max but
            // not min.
            if (now < min && max != 0)
            {
                min = now;
            }

            if (now > max)
            {
                max = now;
            }


            // The running average therefore starts one window after max does.
            if (min != int.MaxValue)
            {
                tally += now;
                entries += 1;
            }
        }
    }

    public static string GetFPSInfoAsString()
    {
        string average = "Calculating...";
        if (min != int.MaxValue)
        {
            // Integer division, so the average is already a whole number before formatting.
            average = (tally / entries).ToString("F2");
        }

        string minString = "Calculating...";
        if (min != int.MaxValue)
        {
            minString = min.ToString("F2");
        }

        return string.Format("MIN: {0} MAX: {1} NOW: {2} AVG: {3}", minString, max.ToString("F2"), now.ToString("F2"), average);
    }
}
