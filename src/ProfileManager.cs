using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

/// <summary>
/// Loads and saves the player's settings and profile as JSON files under
/// Application.persistentDataPath. Settings.json holds settingsData; Profile.json holds the globals
/// (the same key/value tree as the shipped Globals) and profileData. Objects are written the way the
/// engine serializes them: public fields and [SerializeField] private fields, not [NonSerialized]
/// ones and no engine objects.
/// </summary>
public static class ProfileManager
{
	public static SettingsData settingsData = new SettingsData();
	public static ProfileData profileData = new ProfileData();
	/// <summary>
	/// Exists once LoadAll has run.
	/// </summary>
	public static ProfileVisualizer profileVisualizer;

	private const string SETTINGS_FILE = "Settings.json";
	private const string PROFILE_FILE = "Profile.json";

	private static JsonSerializerOptions pJsonOptions = CreateJsonOptions();

	/// <summary>
	/// Start-up, after Scripts.Initialize and GameData.Start: loads the settings and the profile,
	/// restores the saved globals into the dictionary GameData holds and copies them into GameData
	/// (without a save the shipped globals are used), updates the medal progress, makes the
	/// visualizer and applies every setting.
	/// </summary>
	public static void LoadAll()
	{
		Debug.Log("[ProfileManager] LoadAll() from " + Application.persistentDataPath);

		bool settingsSaved = LoadSettings();
		profileData = new ProfileData();

		// A saved request to start over discards the profile once; a fresh settings file asks for
		// nothing.
		bool reset = settingsSaved && settingsData.gameSettings.resetSaveGame;
		settingsData.gameSettings.resetSaveGame = false;
		if (reset)
		{
			Debug.Log("[ProfileManager] LoadAll(). The settings ask for a fresh game; the saved profile is discarded.");
			File.Delete(GetPath(PROFILE_FILE));
			SaveSettings();
		}
		else
		{
			LoadUserProfile();
		}

		GameData.CopyFromGlobalsToGameData();

		if (GameData.medalProgression == null)
		{
			GameData.medalProgression = new Dictionary<string, int>();
		}
		foreach (KeyValuePair<string, int> medal in GenericFunctionsScript.ConvertDicDictionaryToStringInt(Data.GetGlobals()["MedalProgression"].d))
		{
			GameData.medalProgression[medal.Key] = medal.Value;
		}

		if (profileVisualizer == null)
		{
			GameObject holder = new GameObject("_Profile");
			UnityEngine.Object.DontDestroyOnLoad(holder);
			profileVisualizer = holder.AddComponent<ProfileVisualizer>();
		}
		UpdateVisualizer();

		ApplySettings();
	}

	/// <summary>
	/// Settings and profile.
	/// </summary>
	public static void SaveAll()
	{
		SaveSettings();
		SaveUserProfile();
	}

	public static void SaveSettings()
	{
		WriteFile(SETTINGS_FILE, JsonSerializer.Serialize(settingsData, pJsonOptions));
	}

	/// <summary>
	/// Copies GameData and the medal progress into the globals, takes the current monster and
	/// mission lists, and writes the profile. Writes nothing while Data.saveUserData is off.
	/// </summary>
	public static void SaveUserProfile()
	{
		if (!Data.saveUserData)
		{
			Debug.Log("[ProfileManager] SaveUserProfile(). Saving user data is off; nothing written.");
			return;
		}

		GameData.CopyFromGameDataToGlobals();
		Dictionary<string, DicEntry> globals = Data.GetGlobals();
		globals["MedalProgression"].d = GenericFunctionsScript.ConvertStringIntDictionaryToDic(GameData.medalProgression);

		if (MonsterBuilder.monsterData != null)
			profileData.monsterData = MonsterBuilder.monsterData;
		if (MissionManager.missionProgress != null)
			profileData.missionProgress = MissionManager.missionProgress;

		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				writer.WritePropertyName("globals");
				new DicEntry(globals).WriteJson(writer);
				writer.WritePropertyName("profileData");
				JsonSerializer.Serialize(writer, profileData, pJsonOptions);
				writer.WriteEndObject();
			}
			WriteFile(PROFILE_FILE, System.Text.Encoding.UTF8.GetString(stream.ToArray()));
		}
	}

	/// <summary>
	/// Points the visualizer at the current profile and settings.
	/// </summary>
	public static void UpdateVisualizer()
	{
		if (profileVisualizer == null) return;
		profileVisualizer.profileData = profileData;
		profileVisualizer.settingsData = settingsData;
	}

	/// <summary>
	/// Reads Settings.json into settingsData; without one (or when it cannot be read) the defaults
	/// stay. Returns whether saved settings were read.
	/// </summary>
	private static bool LoadSettings()
	{
		settingsData = new SettingsData();
		string text = ReadFile(SETTINGS_FILE);
		if (text == null) return false;
		try
		{
			settingsData = JsonSerializer.Deserialize<SettingsData>(text, pJsonOptions);
			return true;
		}
		catch (Exception exception)
		{
			Debug.LogError("[ProfileManager] Settings could not be read; using the defaults. " + exception.Message);
			settingsData = new SettingsData();
			return false;
		}
	}

	/// <summary>
	/// Reads Profile.json: its globals replace the entries of the same keys in Data's globals (keys it
	/// lacks keep their shipped values) and its profileData replaces profileData.
	/// </summary>
	private static void LoadUserProfile()
	{
		string text = ReadFile(PROFILE_FILE);
		if (text == null)
		{
			Debug.Log("[ProfileManager] No saved profile; starting from the shipped globals.");
			return;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				DicEntry savedGlobals = DicEntry.FromJson(document.RootElement.GetProperty("globals"));
				ProfileData savedProfile = document.RootElement.GetProperty("profileData").Deserialize<ProfileData>(pJsonOptions);

				Dictionary<string, DicEntry> globals = Data.GetGlobals();
				foreach (KeyValuePair<string, DicEntry> pair in savedGlobals.d)
				{
					globals[pair.Key] = pair.Value;
				}
				profileData = savedProfile;
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("[ProfileManager] The profile could not be read; starting from the shipped globals. " + exception.Message);
		}
	}

	/// <summary>
	/// Runs every property setter with the loaded value, since loading fills only the fields and the
	/// setters are what push the values into the game. The overall graphics quality is left out: it
	/// would lay its preset over the single graphics settings, whose setters work it out again.
	/// </summary>
	private static void ApplySettings()
	{
		object[] categories = new object[] { settingsData.gameSettings, settingsData.controlsSettings, settingsData.audioSettings, settingsData.videoSettings, settingsData.graphicsSettings, settingsData.splitscreenSettings };
		foreach (object category in categories)
		{
			foreach (PropertyInfo property in category.GetType().GetProperties())
			{
				if (!property.CanRead || !property.CanWrite) continue;
				if (category is GraphicsSettings && property.Name == "quality") continue;
				property.SetValue(category, property.GetValue(category));
			}
		}
	}

	private static string GetPath(string aFileName)
	{
		return Path.Combine(Application.persistentDataPath, aFileName);
	}

	private static string ReadFile(string aFileName)
	{
		string path = GetPath(aFileName);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	private static void WriteFile(string aFileName, string aText)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(GetPath(aFileName), aText);
	}

	private static JsonSerializerOptions CreateJsonOptions()
	{
		JsonSerializerOptions options = new JsonSerializerOptions();
		options.WriteIndented = true;
		options.NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals;
		options.Converters.Add(new JsonStringEnumConverter());
		DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
		resolver.Modifiers.Add(UseSerializedFields);
		options.TypeInfoResolver = resolver;
		return options;
	}

	/// <summary>
	/// Makes an object's JSON members its serialized fields instead of its properties. Types without
	/// a parameterless constructor are made without running one, as the engine does.
	/// </summary>
	private static void UseSerializedFields(JsonTypeInfo aTypeInfo)
	{
		if (aTypeInfo.Kind != JsonTypeInfoKind.Object) return;
		Type type = aTypeInfo.Type;
		aTypeInfo.Properties.Clear();
		if (!type.IsValueType && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) == null)
		{
			aTypeInfo.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
		}
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
			if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
			if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)) continue;
			JsonPropertyInfo property = aTypeInfo.CreateJsonPropertyInfo(field.FieldType, field.Name);
			property.Get = field.GetValue;
			property.Set = field.SetValue;
			aTypeInfo.Properties.Add(property);
		}
	}
}
