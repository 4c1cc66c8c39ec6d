// Stand-in for Unity's Application (engine not rebuilt): paths, log events, quit requests recorded for the host, settings kept.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string aCondition, string aStackTrace, LogType aType);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		// Host-facing: set by Quit(); the host stops when quitRequested is true.
		public static bool quitRequested { get; private set; }

		// GAME_PERSISTENT_DATA_PATH if set, else ~/.local/share/Game; created on first use.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The folder the program runs from (Unity: the player's data folder).
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		// Scenes are not written; every level counts as loadable.
		public static bool CanStreamedLevelBeLoaded(int aLevelIndex) { return true; }

		public static void Quit() { quitRequested = true; }

		internal static void RaiseLog(string aCondition, string aStackTrace, LogType aType)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(aCondition, aStackTrace, aType);
			handler = logMessageReceivedThreaded;
			if (handler != null) handler(aCondition, aStackTrace, aType);
		}

		internal static void Reset()
		{
			quitRequested = false;
			targetFrameRate = -1;
			runInBackground = false;
		}
	}
}
