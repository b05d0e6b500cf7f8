// Stands in for the Unity engine's automatic layout GUI: nothing is laid out or drawn; each
// text is handed to EngineHost with its style's colour, and a clicked button gives true and a
// clicked toggle flips.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            EngineHost.Draw(text, Color.white);
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Label(string text, GUIStyle style)
        {
            EngineHost.Draw(text, style.normal.textColor);
        }

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            EngineHost.Draw(content.text, style.normal.textColor);
            return EngineHost.Clicked(content.text);
        }

        public static bool Toggle(bool value, GUIContent content, GUIStyle style)
        {
            EngineHost.Draw(content.text, style.normal.textColor);
            return EngineHost.Clicked(content.text) ? !value : value;
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }
    }
}
