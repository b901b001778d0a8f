// Stand-in for Unity's immediate-mode GUI: nothing is drawn. Each control drawn in OnGUI is recorded (kind
// and text, or the texture's name) for the console host's screen, and a control answers the input that
// the host left pending for it (a click on the Nth control of a text, text typed into the Nth field).
// Layout groups are counted: one ended and never begun, or begun and never ended, is the script's error.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIControl {
		public string kind, text;
		public bool selected;
	}

	public class Event {
		public static Event current = new Event();
		public int button;
		public KeyCode keyCode;
	}

	public class GUIStyleState {
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public bool wordWrap;
		public float fixedWidth;
		public RectOffset padding = new RectOffset();
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public GUIStyle() { }
		/// <summary>
		/// Only alignment, font size, word wrap and fixed width are copied in this stub; Unity's
		/// copy constructor copies every setting, so here normal, hover and padding start fresh
		/// with default colours.
		/// </summary>
		public GUIStyle(GUIStyle other) {
			alignment = other.alignment;
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
			fixedWidth = other.fixedWidth;
		}
	}

	public class GUISkin : Object {
		public Font font;
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
	}

	public class GUILayoutOption {
	}

	public static class GUI {
		public static List<GUIControl> controls = new List<GUIControl>();
		public static string clickText, typeText;
		public static int clickNumber, typeNumber;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin currentSkin = new GUISkin();
		static List<GUIControl> drawing = new List<GUIControl>();
		static Dictionary<string, int> seen = new Dictionary<string, int>();
		static int fields;

		public static GUISkin skin { get { return currentSkin; } set { currentSkin = value ?? new GUISkin(); } }

		internal static void BeginFrame() {
			drawing = new List<GUIControl>();
			seen.Clear();
			fields = 0;
		}

		internal static void EndFrame() {
			controls = drawing;
			clickText = typeText = null;
		}

		internal static bool Record(string kind, string text, bool selected) {
			GUIControl c = new GUIControl();
			c.kind = kind;
			c.text = text;
			c.selected = selected;
			drawing.Add(c);
			if (kind == "label") return false;
			if (kind == "field") return ++fields == typeNumber && typeText != null;
			int n = seen.ContainsKey(text) ? seen[text] + 1 : 1;
			seen[text] = n;
			if (text != clickText || n != clickNumber) return false;
			clickText = null;
			return true;
		}

		internal static string Name(Texture t) { return t == null ? string.Empty : t.name; }

		public static bool Button(Rect position, string text) { return Record("button", text, false); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Record("button", text, false); }
		public static void Label(Rect position, string text) { if (!string.IsNullOrEmpty(text)) Record("label", text, false); }
		/// <summary>
		/// The scroll position comes back unchanged in this stub, as nothing scrolls; Unity returns
		/// the position the user scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) { return scroll; }
		public static void EndScrollView() { }
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		// layout groups begun and not yet ended in this OnGUI call
		internal static int groups;

		static void End() {
			if (--groups < 0) throw new System.InvalidOperationException("a layout group is ended that was never begun");
		}

		public static void BeginArea(Rect area, GUIStyle style) { groups++; }
		public static void EndArea() { End(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { groups++; }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { groups++; }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] options) { groups++; }
		public static void EndVertical() { End(); }
		public static Vector2 BeginScrollView(Vector2 scroll, params GUILayoutOption[] options) { groups++; return scroll; }
		public static void EndScrollView() { End(); }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, null, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {
			if (!string.IsNullOrEmpty(text)) GUI.Record("label", text, false);
		}
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Record("button", text, false); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Record("button", text, false); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Record("button", GUI.Name(image), false); }

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) {
			if (!GUI.Record("field", text, false)) return text;
			string typed = GUI.typeText;
			GUI.typeText = null;
			return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) {
			int chosen = selected;
			for (int i = 0; i < texts.Length; i++) {
				if (GUI.Record("grid", texts[i], i == selected)) chosen = i;
			}
			return chosen;
		}
	}
}
