// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event; engine not rebuilt): nothing is drawn; the host or a test
// presses a button by its label and types into a text field named by the text it shows, for the next frame's OnGUI pass.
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
		public GUIStyleState normal { get; } = new GUIStyleState();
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

		public KeyCode keyCode { get; } = KeyCode.None;
		public char character { get; }
		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}
	}

	public static class GUI
	{
		// The label of the button pressed, and the text typed into the field that shows sTypedInto; one control of the next OnGUI pass takes each.
		static string sPressed, sTypedInto, sTyped;

		// ---- host-facing setters (take effect at the next frame's OnGUI) ----

		public static void Press(string aLabel) { sPressed = aLabel; }
		public static void Type(string aShown, string aText) { sTypedInto = aShown; sTyped = aText; }

		internal static void Reset() { sPressed = sTypedInto = sTyped = null; }

		// True for the first control of the pass that shows what the host set: a press or typing reaches one control.
		static bool Take(ref string aSet, string aText)
		{
			if (aSet == null || aSet != aText) return false;
			aSet = null;
			return true;
		}

		public static bool Button(Rect aPosition, string aText) { return Take(ref sPressed, aText); }
		public static void Box(Rect aPosition, string aText) { }
		public static string TextField(Rect aPosition, string aText, GUIStyle aStyle) { return Take(ref sTypedInto, aText) ? sTyped : aText; }

		public static string TextField(Rect aPosition, string aText, int aMaxLength)
		{
			string text = TextField(aPosition, aText, (GUIStyle)null);
			return text.Length > aMaxLength ? text.Substring(0, aMaxLength) : text;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string aText, params GUILayoutOption[] someOptions) { return GUI.Button(new Rect(), aText); }
		public static void BeginVertical(params GUILayoutOption[] someOptions) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect aScreenRect) { }
		public static void EndArea() { }
		public static void Space(float aPixels) { }
	}
}
