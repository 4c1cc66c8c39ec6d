// Stand-in for Unity's Debug (engine not rebuilt): log lines go to the console and to Application's log events; drawing is not done.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object aMessage) { Write(aMessage, LogType.Log, string.Empty); }
		public static void Log(object aMessage, Object aContext) { Write(aMessage, LogType.Log, string.Empty); }
		public static void LogWarning(object aMessage) { Write(aMessage, LogType.Warning, string.Empty); }
		public static void LogError(object aMessage) { Write(aMessage, LogType.Error, string.Empty); }

		public static void LogException(Exception anException, Object aContext)
		{
			Write(anException.GetType().Name + ": " + anException.Message, LogType.Exception, anException.StackTrace ?? string.Empty);
		}

		// Rays are only drawn in the editor's scene view.
		public static void DrawRay(Vector3 aStart, Vector3 aDirection, Color aColor) { }

		static void Write(object aMessage, LogType aType, string aStackTrace)
		{
			string text = aMessage == null ? "Null" : aMessage.ToString();
			string prefix = aType == LogType.Log ? string.Empty : aType == LogType.Warning ? "Warning: " : aType == LogType.Exception ? "Exception: " : "Error: ";
			Console.WriteLine(prefix + text + (aStackTrace.Length > 0 ? Environment.NewLine + aStackTrace : string.Empty));
			Application.RaiseLog(text, aStackTrace, aType);
		}
	}
}
