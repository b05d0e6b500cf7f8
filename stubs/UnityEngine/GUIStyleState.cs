// Stands in for the Unity engine's GUIStyleState: the text colour of one state of a style.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }
}
