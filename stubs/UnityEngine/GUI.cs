// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIText): nothing is drawn, buttons are never pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        /// <summary>
        /// Always returns false because nothing is drawn or clicked here; Unity returns true on the
        /// frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }

    public sealed class GUILayoutOption { }

    public sealed class GUISkin
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
        public TextAnchor anchor { get; set; }
    }
}
