using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
		ResetGameStatics();
		StartUpCode startUpCode = NewStartUpCode();
		Frames(aFrames);
		return startUpCode;
	}

	private static Dictionary<FieldInfo, object> sInitialStatics;

	/// <summary>
	/// The game's statics are recorded when the tests load, before any test changes them.
	/// </summary>
	[ModuleInitializer]
	internal static void RecordGameStatics()
	{
		ResetGameStatics();
	}

	/// <summary>
	/// A new process: every static field of the game's classes goes back to the value it had before the
	/// first boot (collections and the game's own objects as copies of it).
	/// </summary>
	private static void ResetGameStatics()
	{
		bool first = sInitialStatics == null;
		if (first)
		{
			sInitialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(StartUpCode).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						sInitialStatics[field] = Copy(field.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in sInitialStatics)
		{
			initial.Key.SetValue(null, Copy(initial.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
		}
	}

	/// <summary>
	/// A deep copy of arrays, generic collections and the game's own data objects; anything else is shared.
	/// </summary>
	private static object Copy(object aValue, Dictionary<object, object> aCopies)
	{
		if (aValue == null)
		{
			return null;
		}
		Type type = aValue.GetType();
		bool collection = type.IsGenericType && type.Namespace == "System.Collections.Generic";
		if (!type.IsArray && !collection && type.Assembly != typeof(StartUpCode).Assembly || type.IsValueType && type.IsPrimitive || type.IsEnum || aValue is UnityEngine.Object)
		{
			return aValue;
		}
		object copy;
		if (aCopies.TryGetValue(aValue, out copy))
		{
			return copy;
		}
		if (type.IsArray)
		{
			Array array = (Array)((Array)aValue).Clone();
			aCopies[aValue] = array;
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(Copy(array.GetValue(i), aCopies), i);
			}
			return array;
		}
		copy = RuntimeHelpers.GetUninitializedObject(type);
		aCopies[aValue] = copy;
		for (Type level = type; level != null; level = level.BaseType)
		{
			foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(copy, Copy(field.GetValue(aValue), aCopies));
			}
		}
		return copy;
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
