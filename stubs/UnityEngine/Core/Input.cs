// Stands in for the game engine's API: Input and KeyCode; EngineInput is the stand-in-only feed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightCommand = 309, LeftCommand = 310,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public static class Input {
		static Dictionary<string, KeyCode> names;
		static KeyCode Key(string name) {
			if (names == null) {
				var n = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) n[k.ToString()] = k;
				for (int i = 0; i < 10; i++) { n[i.ToString()] = KeyCode.Alpha0 + i; n["[" + i + "]"] = KeyCode.Keypad0 + i; }
				for (int i = 0; i < 7; i++) n["mouse " + i] = KeyCode.Mouse0 + i;
				string[] pairs = { "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow", "left shift", "LeftShift",
					"right shift", "RightShift", "left ctrl", "LeftControl", "right ctrl", "RightControl", "left alt", "LeftAlt", "right alt", "RightAlt",
					"enter", "KeypadEnter", "page up", "PageUp", "page down", "PageDown", "caps lock", "CapsLock" };
				for (int i = 0; i < pairs.Length; i += 2) n[pairs[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), pairs[i + 1]);
				names = n;
			}
			if (names.TryGetValue(name.Trim(), out KeyCode key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
		public static bool GetKey(KeyCode key) => EngineInput.held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => EngineInput.down.Contains(key);
		public static bool GetKey(string name) => GetKey(Key(name));
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static Vector3 mousePosition => EngineInput.mouse;
		static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2) =>
			(GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);
		public static float GetAxisRaw(string axisName) {
			if (EngineInput.axes.TryGetValue(axisName, out float v) && v != 0) return v;
			switch (axisName) {
				case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
			}
			// An axis name other than these two, with no override set, gives 0 here. Unity throws
			// an ArgumentException when no axis of that name is set up in its input settings.
			return 0;
		}
		/// <summary>
		/// Returns exactly the raw value, so keyboard input jumps straight to -1, 0 or 1. Unity's
		/// GetAxis eases keyboard axes toward their target at the axis's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) => GetAxisRaw(axisName);
	}

	// Stand-in only: what the player presses, fed by the example host and the tests.
	public static class EngineInput {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static HashSet<KeyCode> once = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 mouse;

		// GetKeyDown true in the next frame only, GetKey while held.
		public static void SetKey(KeyCode key, bool held) {
			if (held && EngineInput.held.Add(key)) down.Add(key);
			else if (!held) EngineInput.held.Remove(key);
		}
		// down for one frame, then up
		public static void PressKey(KeyCode key) { SetKey(key, true); once.Add(key); }
		public static void SetMousePosition(Vector3 position) { mouse = position; }
		// overrides an axis until set back to 0
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame() {
			down.Clear();
			foreach (KeyCode k in once) held.Remove(k);
			once.Clear();
		}
		internal static void Clear() {
			held.Clear(); down.Clear(); once.Clear(); axes.Clear();
			mouse = Vector3.zero;
		}
	}
}
