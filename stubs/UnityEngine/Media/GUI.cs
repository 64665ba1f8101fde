// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle). Nothing is drawn: GUI.Label only keeps the
// last text it was given.
namespace UnityEngine
{
    [System.Serializable]
    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        /// <summary>Stand-in extra: the text of the last Label call.</summary>
        public static string lastLabel;
        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
    }
}
