// The start: does the engine's part for the first scenes and no more. It makes the StartUpCode object with
// its two text assets read from data/, and the Loading scene's object when that scene loads, runs the frame
// loop for the number of frames given, and quits.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] anArguments)
	{
		int frames = anArguments.Length > 0 ? int.Parse(anArguments[0]) : 300;
		string dataFolder = FindDataFolder();

		// The scene's object: its text assets are filled before Awake, as the inspector would.
		GameObject startUp = new GameObject("StartUpCode");
		startUp.SetActive(false);
		StartUpCode startUpCode = startUp.AddComponent<StartUpCode>();
		startUpCode.globalsText = new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "Globals.json")));
		startUpCode.sharedText = new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "Shared.json")));
		startUp.SetActive(true);

		string scene = SceneManager.GetActiveScene().name;
		for (int i = 0; i < frames && !Application.quitRequested; i++)
		{
			EngineLoop.Frame();
			// The Loading scene's object, made when the boot has loaded that scene.
			if (scene != "Loading" && SceneManager.GetActiveScene().name == "Loading")
			{
				new GameObject("LoadingScript").AddComponent<LoadingScript>();
			}
			scene = SceneManager.GetActiveScene().name;
		}
		EngineLoop.Quit();
		Console.WriteLine("[Player] " + Time.frameCount + " frames, scene \"" + SceneManager.GetActiveScene().name + "\"");
		return 0;
	}

	private static string FindDataFolder()
	{
		string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (!string.IsNullOrEmpty(folder))
		{
			return folder;
		}
		for (DirectoryInfo directory = new DirectoryInfo(Directory.GetCurrentDirectory()); directory != null; directory = directory.Parent)
		{
			if (File.Exists(Path.Combine(directory.FullName, "data", "Globals.json")))
			{
				return Path.Combine(directory.FullName, "data");
			}
		}
		return Path.Combine(AppContext.BaseDirectory, "data");
	}
}
