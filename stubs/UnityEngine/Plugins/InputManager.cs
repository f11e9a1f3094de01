// Stand-in for the game-pad plug-in (InputManager: SetPad, GetButton, GetButtonDown, GetAxis by name and pad number).
// There is no pad here: the console or a test sets the pad state, which is read the same for every pad number.
using System.Collections.Generic;

public static class InputManager
{
	public static bool padConnected;
	static List<string> queued = new List<string>();
	static List<string> down = new List<string>();
	static Dictionary<string, float> axes = new Dictionary<string, float>();

	public static bool SetPad() { return padConnected; }
	public static bool GetButton(string button, int pad) { return down.Contains(button); }
	public static bool GetButtonDown(string button, int pad) { return down.Contains(button); }
	public static float GetAxis(string axis, int pad) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }

	public static void QueuePadButton(string button) { queued.Add(button); }
	public static void SetPadAxis(string axis, float value) { axes[axis] = value; }
	public static void NewFrame() { down = queued; queued = new List<string>(); }
	public static void Reset() { padConnected = false; queued.Clear(); down.Clear(); axes.Clear(); }
}
