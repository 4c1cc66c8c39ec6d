// Stand-in for Unity's legacy Input (engine not rebuilt): keyboard, mouse and virtual button state set by the host or a test; down/up edges per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Unity's numeric values.
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Quote = 39,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Semicolon = 59,
		Equals = 61,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
		Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308
	}

	public static class Input
	{
		// Held now (set by the host), held at the previous frame, and the edges of this frame.
		static HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sKeysBefore = new HashSet<KeyCode>(), sKeysDown = new HashSet<KeyCode>(), sKeysUp = new HashSet<KeyCode>();
		static HashSet<string> sButtons = new HashSet<string>(), sButtonsBefore = new HashSet<string>(), sButtonsDown = new HashSet<string>(), sButtonsUp = new HashSet<string>();
		static HashSet<int> sMouse = new HashSet<int>(), sMouseBefore = new HashSet<int>(), sMouseDown = new HashSet<int>(), sMouseUp = new HashSet<int>();
		static string sTypedSinceLastFrame = string.Empty;

		public static Vector3 mousePosition { get; set; }
		// The characters typed during this frame.
		public static string inputString { get; private set; } = string.Empty;

		// ---- host-facing setters (take effect at the next frame) ----

		public static void SetKey(KeyCode aKey, bool aHeld) { Set(sKeys, aKey, aHeld); }
		public static void SetButton(string aButtonName, bool aHeld) { Set(sButtons, aButtonName, aHeld); }
		public static void SetMouseButton(int aButton, bool aHeld) { Set(sMouse, aButton, aHeld); }
		public static void SetInputString(string aTyped) { sTypedSinceLastFrame = aTyped ?? string.Empty; }

		static void Set<T>(HashSet<T> aSet, T aValue, bool aHeld)
		{
			if (aHeld) aSet.Add(aValue);
			else aSet.Remove(aValue);
		}

		internal static void BeginFrame()
		{
			Edges(sKeys, sKeysBefore, sKeysDown, sKeysUp);
			Edges(sButtons, sButtonsBefore, sButtonsDown, sButtonsUp);
			Edges(sMouse, sMouseBefore, sMouseDown, sMouseUp);
			inputString = sTypedSinceLastFrame;
			sTypedSinceLastFrame = string.Empty;
		}

		static void Edges<T>(HashSet<T> aNow, HashSet<T> aBefore, HashSet<T> aDown, HashSet<T> anUp)
		{
			aDown.Clear();
			aDown.UnionWith(aNow);
			aDown.ExceptWith(aBefore);
			anUp.Clear();
			anUp.UnionWith(aBefore);
			anUp.ExceptWith(aNow);
			aBefore.Clear();
			aBefore.UnionWith(aNow);
		}

		internal static void Reset()
		{
			foreach (HashSet<KeyCode> set in new[] { sKeys, sKeysBefore, sKeysDown, sKeysUp }) set.Clear();
			foreach (HashSet<string> set in new[] { sButtons, sButtonsBefore, sButtonsDown, sButtonsUp }) set.Clear();
			foreach (HashSet<int> set in new[] { sMouse, sMouseBefore, sMouseDown, sMouseUp }) set.Clear();
			sTypedSinceLastFrame = string.Empty;
			inputString = string.Empty;
			mousePosition = Vector3.zero;
		}

		// ---- queries ----

		public static bool GetKey(KeyCode aKey) { return sKeysBefore.Contains(aKey); }
		public static bool GetKeyDown(KeyCode aKey) { return sKeysDown.Contains(aKey); }
		public static bool GetKeyUp(KeyCode aKey) { return sKeysUp.Contains(aKey); }
		public static bool GetKey(string aName) { return GetKey(KeyFromName(aName)); }
		public static bool GetKeyDown(string aName) { return GetKeyDown(KeyFromName(aName)); }
		public static bool GetKeyUp(string aName) { return GetKeyUp(KeyFromName(aName)); }

		/// <summary>
		/// A button name that has no entry gives false in this stub, unlike Unity, which throws an
		/// ArgumentException for a button not set up in the Input Manager; GetButtonDown does the
		/// same.
		/// </summary>
		public static bool GetButton(string aButtonName) { return sButtonsBefore.Contains(aButtonName); }
		public static bool GetButtonDown(string aButtonName) { return sButtonsDown.Contains(aButtonName); }

		public static bool GetMouseButton(int aButton) { return sMouseBefore.Contains(aButton); }
		public static bool GetMouseButtonDown(int aButton) { return sMouseDown.Contains(aButton); }

		public static bool anyKey { get { return sKeysBefore.Count > 0 || sButtonsBefore.Count > 0 || sMouseBefore.Count > 0; } }

		static Dictionary<string, KeyCode> sKeyNames;

		// Unity's key names: "a", "1", "[1]" (keypad), "up", "left shift", "'"...
		static KeyCode KeyFromName(string aName)
		{
			if (sKeyNames == null)
			{
				sKeyNames = new Dictionary<string, KeyCode>();
				for (char c = 'a'; c <= 'z'; c++) sKeyNames[c.ToString()] = KeyCode.A + (c - 'a');
				for (int i = 0; i <= 9; i++)
				{
					sKeyNames[i.ToString()] = KeyCode.Alpha0 + i;
					sKeyNames["[" + i + "]"] = KeyCode.Keypad0 + i;
				}
				string[] names = { "backspace", "tab", "return", "escape", "space", "'", ",", "-", ".", "/", ";", "=", "[", "\\", "]", "`", "delete",
					"[-]", "[+]", "enter", "up", "down", "right", "left", "right shift", "left shift", "right ctrl", "left ctrl", "right alt", "left alt" };
				KeyCode[] codes = { KeyCode.Backspace, KeyCode.Tab, KeyCode.Return, KeyCode.Escape, KeyCode.Space, KeyCode.Quote, KeyCode.Comma, KeyCode.Minus,
					KeyCode.Period, KeyCode.Slash, KeyCode.Semicolon, KeyCode.Equals, KeyCode.LeftBracket, KeyCode.Backslash, KeyCode.RightBracket,
					KeyCode.BackQuote, KeyCode.Delete, KeyCode.KeypadMinus, KeyCode.KeypadPlus, KeyCode.KeypadEnter, KeyCode.UpArrow, KeyCode.DownArrow,
					KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightShift, KeyCode.LeftShift, KeyCode.RightControl, KeyCode.LeftControl,
					KeyCode.RightAlt, KeyCode.LeftAlt };
				for (int i = 0; i < names.Length; i++) sKeyNames[names[i]] = codes[i];
			}
			KeyCode key;
			// Only the names put in the table above are known in this stub, so names Unity
			// accepts, such as "f1", "home" or "page up", throw here.
			if (!sKeyNames.TryGetValue(aName, out key)) throw new ArgumentException("Input Key named: " + aName + " is unknown");
			return key;
		}
	}
}
