/*
 * Runs an automated test session. Initialize puts the game into test mode, creates a log file in a
 * TestData folder and keeps its stream open with AutoFlush, so each line reaches disk at once. The
 * Log methods append mission starts, results and a capped number of errors to that stream, so
 * Initialize must run before any of them. ResetForNextMission clears state between missions, and
 * Reset ends the session, destroying the helper object and closing the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class TestManager
{
    public static bool testMode;
    private static bool resetAllowed;
    public static int startMission = 1;

    private static StreamWriter stream = null;
    private static string dataPath = string.Empty;
    private static string fileName = string.Empty;
    private static List<string> errors;
    private static int maxAmountOfErrors = 10;
    public enum Modes { OnlyMonster, MonsterVSUnits }

    private static GameObject testHelper = null;
    private static TestHelper testHelperScript = null;

    public static void Initialize()
    {
        Debug.Log("[TestManager] Initialize().");

        Debug.Log("TestMode active. TestMode is " + ProfileManager.settingsData.gameSettings.testMode);
        testMode = true;
        Data.enableLogging = true;

        // Only MonsterVSUnits enables the build AI override.
        GameData.buildAIOverride = (ProfileManager.settingsData.gameSettings.testMode == Modes.MonsterVSUnits) ? true : false;
        GameData.mission = startMission;
        GameData.monsterAI = "None";

        if (Application.isEditor)
        {
            dataPath = string.Empty;
            // In the editor the folder sits beside the project folder: "A/B/Project/Assets" loses
            // its last two segments and becomes "A/B/TestData".
            var list = Application.dataPath.Split(new char[] { '/' });
            for(int i = 0; i < list.Length - 2; i++)
            {
                dataPath += list[i] + "/";
            }
            dataPath += "TestData";
        }
        else
        {
            dataPath = Application.dataPath + "/TestData";
        }

        if (!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }

        // The file name joins the current user name with a filename-safe timestamp; the
        // replacements clear any '/' or ':' still in it.
        fileName = Environment.UserName + " " + GetProperDate(true) + ".txt";
        fileName = fileName.Replace('/', '-');
        fileName = fileName.Replace(':', '_');

        stream = File.CreateText(dataPath + "/" + fileName);
        stream.AutoFlush = true;
        stream.WriteLine("Test started at" + GetProperDate());
        stream.WriteLine("TestMode is " + ProfileManager.settingsData.gameSettings.testMode);
        stream.WriteLine(string.Empty);

        errors = new List<string>();
    }

    private static string GetProperDate(bool forFilename = false) // It returns the current date in "dd/mm/yyyy hh:mm:ss" format. If argument is true, it replaces the forward slashes with hyphens
    {
        var dt = DateTime.Now;

        string result;

        if (forFilename)
        {
            result = dt.ToString("dd-MM-yyyy HH-mm_ss");
        }
        else
        {
            result = dt.ToString("dd/MM/yyyy HH:mm:ss");
        }

        return result;
    }

    public static void StartTestMode(GameObject aMissionHolder)
    {
        CameraManager.activeCameraScript.InitializeFree(false);

        // Since this is only used for testing, we don't need to handle spawning right side away.
        CharacterManager.men[0].gameObject.SetActive(false);

        testHelper = new GameObject("_TestHelper");
        testHelperScript = testHelper.AddComponent<TestHelper>();
    }

    public static void LogStart(MissionData aMissionData)
    {
        string message = string.Empty;
        message += "----------------------------------------------------\n";
        message += "Started Mission " + aMissionData.number + " at " + GetProperDate();
        stream.WriteLine(message);
    }

    public static void LogResults(string aResult, MissionData aMissionData)
    {
        string message = string.Empty;
        message += "Finished Mission " + aMissionData.number + " at " + GetProperDate() + "\n";
        message += "City Was " + aMissionData.city + "\n";
        // Mission time is in milliseconds, shown as minutes:seconds:milliseconds, e.g. 83456
        // becomes "01:23:456".
        var t = TimeSpan.FromMilliseconds(aMissionData.time);
        message += "Total mission time was " + string.Format("{0:00}:{1:00}:{2:000}",
                                         t.Minutes,
                                         t.Seconds,
                                         t.Milliseconds) + "\n";


        // Only these three results add a "Result was" line; any other result logs just the time
        // and city.
        if(aResult == "DefeatMan")
        {
            message += "Result was " + aResult + " (this means monster has destroyed the city)\n";
        }

        if (aResult == "DeathMonster" || aResult == "VictoryMan")
        {
            message += "Result was " + aResult + " (this means monster died :( )\n";
        }

        stream.WriteLine(message);
    }

    public static void LogMessage(string logString, string stackTrace, LogType type)
    {
        // Only errors and exceptions are recorded, at most maxAmountOfErrors (10) per mission,
        // since ResetForNextMission clears the list.
        if (type != LogType.Exception && type != LogType.Error) return;

        if (errors.Count == maxAmountOfErrors) return;

        string message = "\n" + type.ToString() + "\n";
        message += "\t" + logString + " \n";
        var list = stackTrace.Split(new char[] { '\n' });
        string spacedStackTrace = string.Empty;
        // Each stack frame line is indented with a tab; the last split piece, the text after the
        // final newline, is dropped.
        for(int i = 0; i < list.Length - 1; i++)
        {
            if(i == list.Length - 1)
                spacedStackTrace += "\t" + list[i];
            else
                spacedStackTrace += "\t" + list[i] + "\n";
        }

        message += spacedStackTrace;

        stream.WriteLine(message);

        errors.Add(message);

        // The notice is written once, when the count first reaches the cap; later calls return
        // early.
        if(errors.Count == maxAmountOfErrors)
        {
            string whatNow = "WE LOGGED " + maxAmountOfErrors + " ERRORS/EXCEPTIONS. WE STOP LOGGING THEM NOW TO PREVENT OVERFLOWING THE TEXT FILE\n";
            stream.WriteLine(whatNow);
        }
        
    }

    public static void ResetForNextMission()
    {
        // The first call only arms the reset and returns, so mission state is cleared from the
        // second call on.
        if (!resetAllowed)
        {
            resetAllowed = true;
            return;
        }

        errors.Clear();

        Scripts.audioManager.StopAllMusic();
        Scripts.audioManager.StopAllSFX();
        MissionManager.FullReset();
    }

    public static void Reset()
    {
        Debug.Log("[TestManager] Reset().");
        Debug.Log(testHelperScript);
        GameObject.Destroy(testHelper);
        testMode = false;
        // Clearing the flag makes the next session's first ResetForNextMission call a no-op again.
        resetAllowed = false;
        GameData.buildAIOverride = false;
        if (stream != null) stream.Close();
    }
}
