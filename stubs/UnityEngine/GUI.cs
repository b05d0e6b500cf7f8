// Stands in for the Unity engine's immediate mode GUI: nothing is drawn; each text is handed
// to EngineHost for the frame, and a button gives true when the host clicked it.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, string text)
        {
            EngineHost.Draw(text, Color.white);
            return EngineHost.Clicked(text);
        }

        public static void Label(Rect position, string text)
        {
            EngineHost.Draw(text, Color.white);
        }

        public static void DragWindow(Rect position)
        {
        }
    }
}
