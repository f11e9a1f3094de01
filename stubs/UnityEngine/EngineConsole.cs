// Stands in for the device and the display: runs the frame loop from text commands, one a line.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class EngineConsole
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static int Run(TextReader input, TextWriter output)
		{
			string line;
			while (!Engine.quitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int sp = line.IndexOf(' ');
				string cmd = sp < 0 ? line : line.Substring(0, sp);
				string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
				try
				{
					if (!Execute(cmd, arg, output)) output.WriteLine("unknown command: " + line);
				}
				catch (FormatException) { output.WriteLine("bad arguments: " + line); }
				catch (IndexOutOfRangeException) { output.WriteLine("bad arguments: " + line); }
				output.Flush();
			}
			PlayerPrefs.Save(); // as Unity does when the player quits
			return 0;
		}

		static float F(string s) { return float.Parse(s, Inv); }

		static bool Execute(string cmd, string arg, TextWriter output)
		{
			string[] a = arg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (cmd)
			{
				case "frames": Engine.Frames(int.Parse(arg, Inv)); return true;
				case "wait": Engine.Wait(F(arg)); return true;
				case "press": Input.QueuePress(arg); Engine.Frame(); return true;
				case "hold": Input.QueueHold(arg); Engine.Frame(); return true;
				case "release": Input.QueueRelease(arg); Engine.Frame(); return true;
				case "type": GUI.QueueText(arg); Engine.Frame(); return true;
				case "pad": InputManager.QueuePadButton(arg); Engine.Frame(); return true;
				case "quit": Application.Quit(); return true;
				case "show": Show(output); return true;
				case "click":
					GUIControl c = FindControl(arg);
					if (c == null) { output.WriteLine("no control: " + arg); return true; }
					GUI.QueueClick(c.Rect.x + c.Rect.width / 2f, c.Rect.y + c.Rect.height / 2f);
					Engine.Frame();
					return true;
				case "clickat":
					float x = F(a[0]), y = F(a[1]);
					Input.SetMousePosition(x, y);
					Input.QueueMouseButton(0, true);
					Engine.Frame();
					Input.QueueMouseButton(0, false);
					GUI.QueueClick(x, y); // as in Unity, a button acts when the mouse is let go
					Engine.Frame();
					return true;
				case "drag": Drag(F(a[0]), F(a[1]), F(a[2]), F(a[3])); return true;
				case "contact":
					GameObject o1 = Named(a[0], output), o2 = Named(a[1], output);
					if (o1 != null && o2 != null) Physics.DeliverContact(o1, o2);
					return true;
				case "breakjoint":
					GameObject o = Named(arg, output);
					if (o != null) Physics.BreakJoint(o);
					return true;
			}
			return false;
		}

		static GameObject Named(string name, TextWriter output)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) output.WriteLine("no object: " + name);
			return go;
		}

		static GUIControl FindControl(string text)
		{
			foreach (GUIControl c in GUI.Controls) if (c.Text == text) return c;
			foreach (GUIControl c in GUI.Controls) if (c.Text != null && string.Equals(c.Text.Trim(), text, StringComparison.OrdinalIgnoreCase)) return c;
			return null;
		}

		static void Drag(float x1, float y1, float x2, float y2)
		{
			GUIControl under = null;
			foreach (GUIControl c in GUI.Controls)
				if (c.Rect.Contains(new Vector2(x1, y1))) { under = c; break; }
			// a slider follows the mouse from the press on (Unity's hot control); the mouse rests a frame before it is let go
			bool slider = under != null && under.Kind.EndsWith("Slider");
			const int steps = 5;
			Input.SetMousePosition(x1, y1);
			Input.QueueMouseButton(0, true);
			if (slider) ClickIn(under.Rect, x1, y1);
			Engine.Frame();
			for (int i = 1; i <= steps; i++)
			{
				Input.SetMousePosition(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
				if (slider) ClickIn(under.Rect, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
				Engine.Frame();
			}
			Engine.Frame(); // the pointer rests a moment at the end before the button is let go
			if (under != null && !slider) ClickIn(under.Rect, x2, y2);
			Input.QueueMouseButton(0, false);
			Engine.Frame();
		}

		static void ClickIn(Rect r, float x, float y)
		{
			GUI.QueueClick(Math.Clamp(x, r.x, r.x + r.width - 0.01f), Math.Clamp(y, r.y, r.y + r.height - 0.01f));
		}

		static string N(float v) { return v.ToString("0.##", Inv); }

		static void Show(TextWriter output)
		{
			output.WriteLine("scene: " + Application.loadedLevelName);
			foreach (GUIControl c in GUI.Controls)
			{
				Rect r = c.Rect;
				output.WriteLine(c.Kind + " \"" + c.Text + "\" (" + N(r.x) + ", " + N(r.y) + ", " + N(r.width) + ", " + N(r.height) + ") "
					+ (c.Enabled ? "enabled" : "disabled") + (string.IsNullOrEmpty(c.Value) ? "" : " value=" + c.Value));
			}
		}
	}
}
