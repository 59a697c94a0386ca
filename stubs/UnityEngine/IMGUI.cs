// Stand-in for the Unity engine (not rebuilt): immediate-mode GUI for OnGUI. Nothing is laid out or drawn;
// GUILayout.Button (and a Toggle of that label) answers true in the frame the host clicks its label
// (Engine.ClickGUI), and a text field returns the text the host typed into it (Engine.TypeGUI, by the order
// the fields are drawn in a frame); otherwise fields keep their text.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextClipping { Overflow, Clip }
    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

    public class Event
    {
        public static Event current { get; } = new Event();
        /// <summary>
        /// The type is fixed at Repaint here, unlike Unity, where OnGUI sees Layout, mouse and key
        /// events in turn, so branches on other event types never run.
        /// </summary>
        public EventType type => EventType.Repaint;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() { }
        public string tooltip;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// The style passed in is ignored and nothing is copied, unlike Unity, which copies its
        /// settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
        public int fontSize { get; set; }
        public TextClipping clipping { get; set; }
        public bool stretchWidth { get; set; }
    }

    public class GUISkin : ScriptableObject { public GUIStyle button { get; set; } = new GUIStyle(); }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static string clicked;
        internal static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
        internal static int field;
        public static GUISkin skin { get; } = ScriptableObject.CreateInstance<GUISkin>();
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect, Color color, float borderWidth, float borderRadius) { }
        internal static void EndFrame() { clicked = null; typed.Clear(); field = 0; }
        internal static void Reset() => EndFrame();
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.clicked == text;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.clicked == text ? !value : value;
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => Toggle(value, content.text, options);
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.typed.TryGetValue(GUI.field++, out var t) ? t : text;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is only a string held in memory, unlike Unity, which reads and writes the system
        /// clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
}
