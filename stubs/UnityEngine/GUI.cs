// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event; engine not rebuilt): nothing is drawn
// and nothing is clicked, so buttons return false and text fields return their text unchanged.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public sealed class GUILayoutOption
	{
	}

	// The GUI event being handled; no input reaches the GUI, so it never carries a key.
	public sealed class Event
	{
		private static readonly Event currentEvent = new Event();

		public static Event current { get { return currentEvent; } }

		public KeyCode keyCode { get; set; } = KeyCode.None;
		public char character { get; set; }
		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}
	}

	public static class GUI
	{
		public static bool Button(Rect aPosition, string aText) { return false; }
		public static void Box(Rect aPosition, string aText) { }
		public static string TextField(Rect aPosition, string aText, int aMaxLength) { return aText; }
		public static string TextField(Rect aPosition, string aText, GUIStyle aStyle) { return aText; }
	}

	public static class GUILayout
	{
		public static bool Button(string aText, params GUILayoutOption[] someOptions) { return false; }
		public static void BeginVertical(params GUILayoutOption[] someOptions) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect aScreenRect) { }
		public static void EndArea() { }
		public static void Space(float aPixels) { }
	}
}
