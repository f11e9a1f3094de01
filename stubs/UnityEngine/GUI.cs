// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, Font...): nothing is drawn; every OnGUI pass
// records the controls drawn (kind, text, screen rect after GUI.matrix and groups, enabled, value) into GUI.Controls,
// and a click or text queued by the host is handed to the control under it during the next pass.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIControl
	{
		public string Kind;
		public string Text;
		public Rect Rect;
		public bool Enabled;
		public string Value;
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2:0.#} {3:0.#} {4:0.#} {5:0.#}){6}{7}", Kind, Text,
				Rect.x, Rect.y, Rect.width, Rect.height, Enabled ? "" : " disabled", string.IsNullOrEmpty(Value) ? "" : " = " + Value);
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			alignment = other.alignment; wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}

		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, button, toggle, textField, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return new GUIStyle { name = styleName };
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static List<GUIControl> pass = new List<GUIControl>();
		static List<GUIControl> last = new List<GUIControl>();
		static readonly List<Vector2> groups = new List<Vector2>();
		static Vector2? queuedClick, click;
		static string queuedText, text;
		static int focus = -1, fieldIndex;
		static GUISkin current, defaultSkin = new GUISkin { name = "GameSkin" };

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static bool enabled { get; set; } = true;
		public static GUISkin skin { get { return current != null ? current : defaultSkin; } set { current = value; } }

		// ---- host side ----
		public static List<GUIControl> Controls { get { return last; } }
		public static void QueueClick(float x, float y) { queuedClick = new Vector2(x, y); }
		public static void QueueText(string t) { queuedText = (queuedText ?? "") + t; }

		public static void BeginFrame()
		{
			pass = new List<GUIControl>();
			click = queuedClick; queuedClick = null;
			text = queuedText; queuedText = null;
			fieldIndex = 0;
			ResetState();
		}

		// the state each OnGUI call starts with
		internal static void ResetState() { matrix = Matrix4x4.identity; enabled = true; current = null; groups.Clear(); }

		public static void EndFrame()
		{
			last = pass;
			click = null; text = null;
			groups.Clear();
		}

		public static void Reset()
		{
			pass = new List<GUIControl>(); last = new List<GUIControl>();
			queuedClick = click = null; queuedText = text = null;
			focus = -1; fieldIndex = 0;
			ResetState();
		}

		// ---- recording and hit testing ----
		static Rect ToScreen(Rect r)
		{
			Vector2 o = groups.Count > 0 ? groups[groups.Count - 1] : Vector2.zero;
			Matrix4x4 m = matrix;
			Vector3 a = m.MultiplyPoint3x4(new Vector3(r.x + o.x, r.y + o.y, 0f)), b = m.MultiplyPoint3x4(new Vector3(r.xMax + o.x, r.yMax + o.y, 0f));
			Vector3 c = m.MultiplyPoint3x4(new Vector3(r.x + o.x, r.yMax + o.y, 0f)), d = m.MultiplyPoint3x4(new Vector3(r.xMax + o.x, r.y + o.y, 0f));
			return Rect.MinMaxRect(Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)),
				Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x)), Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y)));
		}

		static GUIControl Record(string kind, string t, Rect screen, string value)
		{
			GUIControl c = new GUIControl { Kind = kind, Text = t ?? "", Rect = screen, Enabled = enabled, Value = value ?? "" };
			pass.Add(c);
			return c;
		}

		// true (and the click is used up) when the pending click falls in this enabled control
		static bool Hit(Rect screen)
		{
			if (click == null || !enabled || !screen.Contains(click.Value)) return false;
			click = null;
			return true;
		}

		static string Name(Texture t) { return t == null ? "" : t.name; }
		static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

		// ---- controls ----
		public static void Label(Rect position, string text) { Record("Label", text, ToScreen(position), null); }
		public static void Label(Rect position, Texture image) { Record("Label", Name(image), ToScreen(position), null); }
		/// <summary>
		/// The style is ignored and the label is recorded exactly like the plain overload, whereas
		/// Unity draws it with that style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void Box(Rect position, string text) { Record("Box", text, ToScreen(position), null); }
		public static void Box(Rect position, Texture image) { Record("Box", Name(image), ToScreen(position), null); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f)
		{
			Record("DrawTexture", Name(image), ToScreen(position), null);
		}

		public static bool Button(Rect position, string text) { Rect s = ToScreen(position); Record("Button", text, s, null); return Hit(s); }
		public static bool Button(Rect position, Texture image) { Rect s = ToScreen(position); Record("Button", Name(image), s, null); return Hit(s); }

		public static bool Toggle(Rect position, bool value, string text)
		{
			Rect s = ToScreen(position);
			GUIControl c = Record("Toggle", text, s, null);
			if (Hit(s)) value = !value;
			c.Value = value ? "True" : "False";
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int n = texts == null ? 0 : texts.Length;
			if (xCount < 1) xCount = 1;
			int rows = Math.Max(1, (n + xCount - 1) / xCount);
			float w = position.width / xCount, h = position.height / rows;
			List<GUIControl> cells = new List<GUIControl>();
			for (int i = 0; i < n; i++)
			{
				Rect s = ToScreen(new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h));
				cells.Add(Record("SelectionGrid", texts[i], s, null));
				if (Hit(s)) selected = i;
			}
			for (int i = 0; i < n; i++) cells[i].Value = i == selected ? "True" : "False";
			return selected;
		}

		const float Thumb = 10f; // the slider thumb's width: the ends are reached half a thumb before the edges, as in Unity

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect s = ToScreen(position);
			GUIControl c = Record("HorizontalSlider", "", s, null);
			Vector2? p = click;
			if (Hit(s)) value = leftValue + Mathf.Clamp01((p.Value.x - s.x - Thumb / 2) / (s.width - Thumb)) * (rightValue - leftValue);
			c.Value = F(value);
			return value;
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			Rect s = ToScreen(position);
			GUIControl c = Record("VerticalSlider", "", s, null);
			Vector2? p = click;
			if (Hit(s)) value = topValue + Mathf.Clamp01((p.Value.y - s.y - Thumb / 2) / (s.height - Thumb)) * (bottomValue - topValue);
			c.Value = F(value);
			return value;
		}
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
		{
			// The slider and thumb styles are dropped here; Unity would use them to draw the
			// control.
			return VerticalSlider(position, value, topValue, bottomValue);
		}

		public static string TextField(Rect position, string text)
		{
			Rect s = ToScreen(position);
			int index = fieldIndex++;
			if (Hit(s)) focus = index;
			// Queued text can only be appended to the end of the focused field. There is no caret,
			// selection or deletion, unlike Unity's editable text field, and focus moves only when
			// a queued click lands on a field.
			if (focus == index && GUI.text != null && enabled) { text = (text ?? "") + GUI.text; GUI.text = null; }
			Record("TextField", text, s, text);
			return text;
		}

		public static void BeginGroup(Rect position)
		{
			Vector2 o = groups.Count > 0 ? groups[groups.Count - 1] : Vector2.zero;
			groups.Add(new Vector2(o.x + position.x, o.y + position.y));
		}
		public static void EndGroup() { if (groups.Count > 0) groups.RemoveAt(groups.Count - 1); }

		/// <summary>
		/// The window's function is invoked immediately, inside a group at the window's position.
		/// The same rect comes back unchanged, because DragWindow does nothing in this stub,
		/// whereas in Unity a user can drag the window and the returned rect moves.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text, ToScreen(clientRect), null);
			BeginGroup(clientRect);
			func(id);
			EndGroup();
			return clientRect;
		}
		public static void DragWindow() { }
	}
}
