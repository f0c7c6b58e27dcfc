// Stand-in for Unity's immediate-mode GUI, which is not available here. Each frame's GUI calls are
// recorded (kind, rect in screen pixels with group offsets applied, text, style, font or texture name) so
// that the host can print the screen; a click that the host delivers makes the first button, in call
// order, whose rect holds the point return true, once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GuiItem
	{
		public string kind, text, style, texture, font;
		public Rect rect;
		public float alpha, angle;
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		/// <summary>What the last frame drew, in call order.</summary>
		public static List<GuiItem> drawn = new List<GuiItem>();
		static Vector2? click;
		static readonly Stack<Rect> groups = new Stack<Rect>();
		static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
		internal static float angle;

		public static Color color = Color.white;
		public static GUISkin skin = defaultSkin;
		public static int depth;
		public static string tooltip = "";

		/// <summary>The host's side: a click at this screen pixel (top-left origin) for the next frame's buttons.</summary>
		public static void Click(float x, float y) => click = new Vector2(x, y);

		internal static void BeginFrame()
		{
			drawn = new List<GuiItem>();
			tooltip = "";
		}

		internal static void Reset()
		{
			color = Color.white;
			skin = defaultSkin;
			angle = 0;
			groups.Clear();
		}

		internal static void EndFrame() => click = null;

		static Rect Clip => groups.Count > 0 ? groups.Peek() : ScreenRect;

		static Rect Absolute(Rect r)
		{
			if (groups.Count > 0) { r.x += groups.Peek().x; r.y += groups.Peek().y; }
			return r;
		}

		static Rect ScreenRect => new Rect(0, 0, Screen.width, Screen.height);

		static bool Overlaps(Rect r, Rect c) => r.x < c.x + c.width && r.x + r.width > c.x && r.y < c.y + c.height && r.y + r.height > c.y;

		static bool Visible(Rect r) => Overlaps(r, ScreenRect) && Overlaps(r, Clip);

		static Rect Record(string kind, Rect position, string text, GUIStyle style, Texture texture)
		{
			var r = Absolute(position);
			if (Visible(r))
				drawn.Add(new GuiItem { kind = kind, rect = r, text = text, style = style?.name, texture = texture == null ? null : texture.name ?? "", font = style?.font?.name, alpha = color.a, angle = angle });
			return r;
		}

		// As in Unity, a GUI texture is centred on its position and sized by its scale, both in screen fractions (y up).
		internal static void RecordGuiTexture(GameObject go)
		{
			Vector3 p = go.transform.position, s = go.transform.localScale;
			var r = new Rect((p.x - s.x / 2) * Screen.width, (1 - p.y - s.y / 2) * Screen.height, s.x * Screen.width, s.y * Screen.height);
			if (Overlaps(r, ScreenRect))
				drawn.Add(new GuiItem { kind = "guitexture", rect = r, text = go.name, texture = go.guiTexture.texture?.name, alpha = 1 });
		}

		public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), skin.button);
		public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			var r = Record("button", position, content.text, style, style?.normal.background);
			var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (!string.IsNullOrEmpty(content.tooltip) && r.Contains(mouse) && Clip.Contains(mouse)) tooltip = content.tooltip;
			if (click is Vector2 p && r.Contains(p) && Clip.Contains(p))
			{
				click = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, string text) => Record("label", position, text, skin.label, null);
		public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text, style, null);
		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			Record("textarea", position, text, style, null);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			if (image == null) { Debug.Log("Texture is null"); return; }
			Record("texture", position, null, null, image);
		}

		public static void BeginGroup(Rect position) => groups.Push(Absolute(position));
		public static void EndGroup() => groups.Pop();
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) => GUI.angle += angle;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }

		public static implicit operator GUIStyle(string styleName) => GUI.skin.GetStyle(styleName);
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName) =>
			new[] { label, button }.Concat(customStyles).FirstOrDefault(s => s.name == styleName) ?? new GUIStyle(styleName);
	}

	public class GUIContent
	{
		public string text, tooltip;
		public GUIContent(string text) : this(text, "") { }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}
}
