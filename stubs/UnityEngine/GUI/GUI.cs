// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIUtility, TextAnchor, ScaleMode): nothing is drawn and there is no input,
// so buttons return false and fields/toggles/scrollbars hand back the value they were given.
namespace UnityEngine
{
	public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }
	public enum ScaleMode { StretchToFill }

	public class GUIStyle
	{
		public TextAnchor alignment;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle[] customStyles = { new GUIStyle() };
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static Matrix4x4 matrix;
		public static GUISkin skin = new GUISkin();
		public static bool changed;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DragWindow() { }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return value; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
		/// <summary>
		/// In this stub, Width and Height ignore their argument and return an empty option; in
		/// Unity, the option carries the size to the layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// In this stub, systemCopyBuffer is a plain static string; in Unity it reads and writes
		/// the system clipboard.
		/// </summary>
		public static string systemCopyBuffer = "";
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}
