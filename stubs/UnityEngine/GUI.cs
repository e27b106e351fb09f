// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption, GUIStyle, GUIStyleState and GUISkin:
// immediate-mode calls that draw nothing. The host presses a button, toggle or grid cell by its
// text (hostPress) or types into the first text field (hostText) during the next OnGUI pass. A label
// is the only text a player reads there, so it is printed when it comes into view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly GUISkin theSkin = new GUISkin();
		public static GUISkin skin { get { return theSkin; } }

		// Set by the host; consumed by the first control that matches during a pass.
		internal static string hostPress;
		internal static string hostText;
		static bool inPass, consumed;
		static HashSet<string> shown = new HashSet<string>(), showing = new HashSet<string>();

		public static void Box(Rect position, string text, GUIStyle style) { }

		// The engine calls this before all OnGUI calls of a frame.
		internal static void EngineBeginPass()
		{
			inPass = true;
			consumed = false;
		}

		// The engine calls this after them: drops what is left and tells whether anything was consumed.
		internal static bool EngineEndPass()
		{
			inPass = false;
			hostPress = null;
			hostText = null;
			HashSet<string> last = shown;
			shown = showing;
			showing = last;
			showing.Clear();
			return consumed;
		}

		// Index of the host's pending press among the labels (consuming it), or -1.
		internal static int Pressed(params string[] labels)
		{
			if (!inPass || hostPress == null || labels == null) return -1;
			int i = Array.IndexOf(labels, hostPress);
			if (i >= 0)
			{
				hostPress = null;
				consumed = true;
			}
			return i;
		}

		// Prints a label that was not drawn in the previous pass.
		internal static void Show(string text)
		{
			if (!string.IsNullOrEmpty(text) && showing.Add(text) && !shown.Contains(text)) Console.WriteLine("GUI: " + text);
		}

		internal static string Typed(string text, int maxLength)
		{
			if (inPass && hostText != null)
			{
				text = hostText;
				hostText = null;
				consumed = true;
			}
			return (text != null && maxLength >= 0 && text.Length > maxLength) ? text.Substring(0, maxLength) : text;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text) == 0; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) == 0 ? !value : value; }
		// An image toggle has no text: the host names it by the texture's name.
		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			return (image != null && GUI.Pressed(image.name) == 0) ? !value : value;
		}
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(text, maxLength); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int i = GUI.Pressed(texts);
			return i >= 0 ? i : selected;
		}
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Show(text); }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Box(Texture image, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		// The window's contents are run at once; nothing is laid out, so the rect comes back as given.
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			func(id);
			return screenRect;
		}
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		// normal, hover, active, focused, onNormal, onHover, onActive, onFocused
		readonly GUIStyleState[] states = new GUIStyleState[8];

		public string name { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		public GUIStyle()
		{
			name = "";
			for (int i = 0; i < states.Length; i++) states[i] = new GUIStyleState();
		}

		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null) return;
			name = other.name;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			for (int i = 0; i < states.Length; i++) Set(i, other.states[i]);
		}

		// As in Unity, assigning a state copies its contents into the style's own state.
		void Set(int i, GUIStyleState s)
		{
			states[i].background = s == null ? null : s.background;
			states[i].textColor = s == null ? Color.black : s.textColor;
		}

		public GUIStyleState normal { get { return states[0]; } set { Set(0, value); } }
		public GUIStyleState hover { get { return states[1]; } set { Set(1, value); } }
		public GUIStyleState active { get { return states[2]; } set { Set(2, value); } }
		public GUIStyleState focused { get { return states[3]; } set { Set(3, value); } }
		public GUIStyleState onNormal { get { return states[4]; } set { Set(4, value); } }
		public GUIStyleState onHover { get { return states[5]; } set { Set(5, value); } }
		public GUIStyleState onActive { get { return states[6]; } set { Set(6, value); } }
		public GUIStyleState onFocused { get { return states[7]; } set { Set(7, value); } }
	}

	public sealed class GUISkin
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		// The same style instance for a name every time; a name not met before gets a plain style.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s))
			{
				s = new GUIStyle();
				s.name = styleName;
				styles[styleName] = s;
			}
			return s;
		}
	}
}
