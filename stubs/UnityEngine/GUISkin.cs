// Stands in for the Unity engine's GUISkin: the shared scrollbar styles.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle();
        public GUIStyle horizontalScrollbarThumb = new GUIStyle();
    }
}
