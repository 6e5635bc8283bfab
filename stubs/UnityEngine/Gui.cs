// Stand-in for the engine's immediate-mode GUI (see README.md): each call that shows something adds
// its text to Host.Shown, and a button returns true in a frame whose input clicks its text.
using System.Globalization;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin : Object { }

	public class GUILayoutOption
	{
		internal readonly float width;
		internal GUILayoutOption(float width) { this.width = width; }
	}

	public enum ScaleMode { StretchToFill }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;

		internal static void BeginFrame()
		{
			skin = null;
			color = contentColor = backgroundColor = Color.white;
		}

		internal static void Show(string text, float width, bool bar)
		{
			if (bar && string.IsNullOrEmpty(text)) Host.Shown.Add("[" + width.ToString(CultureInfo.InvariantCulture) + "]");
			else Host.Shown.Add(text ?? "");
		}

		internal static bool Click(string text)
		{
			Host.Shown.Add(text);
			return Input.clicks.Contains(text);
		}

		public static void Box(Rect position, string text) => Show(text, position.width, true);
		public static void Box(Rect position, GUIContent content) => Show(content.text, position.width, true);
		public static void Label(Rect position, GUIContent content) => Show(content.text, position.width, true);
		public static bool Button(Rect position, string text) => Click(text);
		public static bool Button(Rect position, GUIContent content) => Click(content.text);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Show(image == null ? "" : image.name, 0, false);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			if (!string.IsNullOrEmpty(text)) Host.Shown.Add(text);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		static float Width(GUILayoutOption[] options) => options.Length > 0 ? options[0].width : 0;

		public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
		public static void Box(string text, params GUILayoutOption[] options) => GUI.Show(text, Width(options), true);
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Show(text, Width(options), true);
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Click(text);
		/// <summary>
		/// The stub always returns the value it was given, unlike Unity, where dragging the slider
		/// returns a new value between leftValue and rightValue.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		/// <summary>
		/// The layout calls do nothing in the stub, unlike Unity, which arranges the controls
		/// between Begin and End.
		/// </summary>
		public static void Space(float pixels) { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}
}
