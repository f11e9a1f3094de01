// Stand-in for UnityEngine.Input: keys, mouse buttons and axes come from the host's queued presses (per frame),
// the mouse position from SetMousePosition; no touches, no accelerometer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds only a subset of Unity's KeyCode members, but each member it has keeps Unity's numeric
	/// value.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, LeftCommand = 310,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly HashSet<string> releaseNext = new HashSet<string>();
		static readonly List<KeyValuePair<string, int>> pending = new List<KeyValuePair<string, int>>(); // 0 press, 1 hold, 2 release
		static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
		static Vector2 mouse;

		// ---- host side ----
		public static void QueuePress(string key) { pending.Add(new KeyValuePair<string, int>(Norm(key), 0)); }
		public static void QueueHold(string key) { pending.Add(new KeyValuePair<string, int>(Norm(key), 1)); }
		public static void QueueRelease(string key) { pending.Add(new KeyValuePair<string, int>(Norm(key), 2)); }
		public static void QueueMouseButton(int button, bool isDown) { if (isDown) QueueHold("mouse " + button); else QueueRelease("mouse " + button); }
		public static void SetMousePosition(float x, float y) { mouse = new Vector2(x, y); }
		public static void DefineAxis(string name, string positiveKey, string negativeKey) { axes[name] = new[] { Norm(positiveKey), Norm(negativeKey) }; }

		public static void NewFrame()
		{
			down.Clear();
			up.Clear();
			foreach (string k in releaseNext) if (held.Remove(k)) up.Add(k);
			releaseNext.Clear();
			foreach (KeyValuePair<string, int> a in pending)
			{
				if (a.Value == 2) { if (held.Remove(a.Key)) up.Add(a.Key); continue; }
				bool added = held.Add(a.Key);
				if (added) down.Add(a.Key);
				if (a.Value == 1) releaseNext.Remove(a.Key);
				else if (added) releaseNext.Add(a.Key);
			}
			pending.Clear();
		}

		public static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); releaseNext.Clear(); pending.Clear();
			mouse = Vector2.zero;
		}

		// ---- game side ----
		public static bool GetKey(string name) { return held.Contains(Norm(name)); }
		public static bool GetKeyDown(string name) { return down.Contains(Norm(name)); }
		public static bool GetKeyUp(string name) { return up.Contains(Norm(name)); }
		public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(Name(key)); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static Vector3 mousePosition { get { return new Vector3(mouse.x, Screen.height - mouse.y, 0f); } }

		public static float GetAxis(string axisName)
		{
			string[] keys;
			if (!axes.TryGetValue(axisName, out keys)) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			// Gives the raw -1, 0 or 1 at once from the two held keys, whereas Unity's GetAxis
			// eases a keyboard axis toward that value by the axis's sensitivity and gravity, and
			// only GetAxisRaw jumps straight to it.
			return (held.Contains(keys[0]) ? 1f : 0f) - (held.Contains(keys[1]) ? 1f : 0f);
		}

		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static Vector3 acceleration { get { return Vector3.zero; } }

		static string Norm(string key) { return key == null ? "" : key.Trim().ToLowerInvariant(); }

		static string Name(KeyCode k)
		{
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.RightCommand: return "right cmd";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
			}
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)k - (int)KeyCode.Alpha0).ToString();
			return k.ToString().ToLowerInvariant();
		}
	}
}
