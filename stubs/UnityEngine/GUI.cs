// Engine stand-in (not Unity): immediate-mode GUI and gizmo calls (record nothing), GUIStyle/GUISkin, GUIText.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public bool wordWrap, richText = true;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText; }
        public static GUIStyle none => new GUIStyle();
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" }, box = new GUIStyle { name = "box" }, textField = new GUIStyle { name = "textfield" };
    }

    public static class GUI
    {
        // Stand-in only: the host adds a button's text here to "click" it; Button consumes it.
        public static readonly HashSet<string> clicked = new HashSet<string>();
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true, changed;
        public static int depth;

        /// <summary>
        /// Label, Box and DrawTexture draw nothing here, whereas Unity draws them during OnGUI.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// Ignores the position and style and returns true once for each text added to clicked,
        /// where Unity returns true when the mouse clicks inside the rectangle.
        /// </summary>
        public static bool Button(Rect position, string text) => clicked.Remove(text ?? "");
        public static bool Button(Rect position, string text, GUIStyle style) => clicked.Remove(text ?? "");
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public Vector2 pixelOffset;
        public Material material;
    }
}
