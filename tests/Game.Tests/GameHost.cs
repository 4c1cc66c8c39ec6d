using System;
using System.IO;
using System.Reflection;
using Rewired;
using UnityEngine;

/// <summary>
/// Does for the tests what the engine does for the game (as player/ does): boots the first scene from the
/// shipped data, with a fresh save folder, and runs frames.
/// </summary>
public static class GameHost
{
	public static readonly string dataFolder = FindDataFolder();
	public static string saveFolder;

	/// <summary>
	/// Clears the engine, makes the StartUpCode object with the two text assets and runs the frames of
	/// the boot. With aKeepSave the save folder of the last boot is kept, as for a restart.
	/// </summary>
	public static StartUpCode Boot(bool aKeepSave = false, int aFrames = 2)
	{
		EngineLoop.Clear();
		ReInput.Clear();
		if (!aKeepSave || saveFolder == null)
		{
			saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(saveFolder);
		}
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", saveFolder);
		// A new process: the boot object's "ran once" flag starts clear.
		typeof(StartUpCode).GetField("pRanOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		StartUpCode startUpCode = NewStartUpCode();
		Frames(aFrames);
		return startUpCode;
	}

	public static StartUpCode NewStartUpCode()
	{
		GameObject startUp = new GameObject("StartUpCode");
		startUp.SetActive(false);
		StartUpCode startUpCode = startUp.AddComponent<StartUpCode>();
		startUpCode.globalsText = new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "Globals.json")));
		startUpCode.sharedText = new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "Shared.json")));
		startUp.SetActive(true);
		return startUpCode;
	}

	public static void Frames(int aCount, float aDeltaTime = 1.0f / 60.0f)
	{
		for (int i = 0; i < aCount; i++)
		{
			EngineLoop.Frame(aDeltaTime);
		}
	}

	/// <summary>
	/// Runs frames until the condition holds; false when it never does within aSeconds of game time.
	/// </summary>
	public static bool RunUntil(Func<bool> aCondition, float aSeconds = 30.0f)
	{
		for (float time = 0; time < aSeconds; time += 1.0f / 60.0f)
		{
			if (aCondition())
			{
				return true;
			}
			EngineLoop.Frame(1.0f / 60.0f);
		}
		return aCondition();
	}

	private static string FindDataFolder()
	{
		string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (!string.IsNullOrEmpty(folder))
		{
			return folder;
		}
		for (DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory); directory != null; directory = directory.Parent)
		{
			if (File.Exists(Path.Combine(directory.FullName, "data", "Globals.json")) || Directory.Exists(Path.Combine(directory.FullName, "data", "Resources")))
			{
				return Path.Combine(directory.FullName, "data");
			}
		}
		throw new DirectoryNotFoundException("data/ not found above " + AppContext.BaseDirectory);
	}
}
