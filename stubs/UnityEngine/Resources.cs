// Stand-in for Unity's Resources and TextAsset (engine not rebuilt): prefabs are blank placeholder assets, materials/textures blank ones, text assets read from data/Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset(string aText) { mBytes = Encoding.UTF8.GetBytes(aText ?? string.Empty); }
		internal TextAsset(byte[] aBytes) { mBytes = aBytes; }

		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
	}

	public static class Resources
	{
		// Each path gives the same asset every time, as in Unity.
		static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static Object Load(string aPath) { return Load(aPath, GuessType(aPath)); }

		public static T Load<T>(string aPath) where T : Object { return Load(aPath, typeof(T)) as T; }

		public static Object Load(string aPath, Type aType)
		{
			if (aType == typeof(Object)) aType = GuessType(aPath);
			string key = aType.FullName + ":" + aPath;
			Object asset;
			if (sLoaded.TryGetValue(key, out asset) && asset) return asset;
			asset = Create(aPath, aType);
			if (asset) sLoaded[key] = asset;
			return asset;
		}

		internal static void ClearCache() { sLoaded.Clear(); }

		// An untyped load: a text file if there is one, an image or material by its folder/name, else a prefab.
		static Type GuessType(string aPath)
		{
			if (FindTextFile(aPath) != null) return typeof(TextAsset);
			if (aPath.Contains("Images/") || aPath.Contains("Textures/") || aPath.EndsWith("_Texture")) return typeof(Texture2D);
			if (aPath.Contains("Materials/") || aPath.EndsWith("_Material")) return typeof(Material);
			return typeof(GameObject);
		}

		static Object Create(string aPath, Type aType)
		{
			string name = aPath.Substring(aPath.LastIndexOf('/') + 1);
			if (aType == typeof(TextAsset))
			{
				string file = FindTextFile(aPath);
				if (file == null) return null;
				TextAsset textAsset = new TextAsset(File.ReadAllBytes(file));
				textAsset.name = name;
				return textAsset;
			}
			if (aType == typeof(GameObject) || typeof(Component).IsAssignableFrom(aType))
			{
				// A prefab asset: no children, kept out of the scene (not found, not updated); Instantiate puts copies in.
				GameObject prefab;
				GameObject.sCreatingAsset = true;
				try
				{
					prefab = new GameObject(name);
				}
				finally
				{
					GameObject.sCreatingAsset = false;
				}
				return aType == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(aType);
			}
			if (aType.IsAbstract || !typeof(Object).IsAssignableFrom(aType)) return null;
			Object blank = CreateBlank(aType);
			blank.name = name;
			return blank;
		}

		// A new blank instance: the parameterless constructor, else the shortest one given default arguments.
		static Object CreateBlank(Type aType)
		{
			ConstructorInfo best = null;
			foreach (ConstructorInfo constructor in aType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (best == null || constructor.GetParameters().Length < best.GetParameters().Length) best = constructor;
			ParameterInfo[] parameters = best.GetParameters();
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
				arguments[i] = parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
			return (Object)best.Invoke(arguments);
		}

		static string FindTextFile(string aPath)
		{
			string folder = DataFolder();
			if (folder == null) return null;
			foreach (string extension in new string[] { ".txt", ".json", ".bytes" })
			{
				string file = Path.Combine(folder, "Resources", aPath + extension);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		// GAME_DATA_DIR if set, else the nearest folder named "data" holding "Resources", walking up from the
		// current directory, then from the program's folder.
		static string DataFolder()
		{
			string fromEnvironment = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (!string.IsNullOrEmpty(fromEnvironment)) return fromEnvironment;
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo directory = new DirectoryInfo(start); directory != null; directory = directory.Parent)
				{
					if (directory.Name == "data" && Directory.Exists(Path.Combine(directory.FullName, "Resources"))) return directory.FullName;
					string inside = Path.Combine(directory.FullName, "data");
					if (Directory.Exists(Path.Combine(inside, "Resources"))) return inside;
				}
			return null;
		}
	}
}
