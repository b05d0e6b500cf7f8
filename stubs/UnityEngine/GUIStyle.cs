// Stands in for the Unity engine's GUIStyle: the font size, text colour and fixed size of a
// control.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public float fixedWidth;
        public float fixedHeight;
    }
}
