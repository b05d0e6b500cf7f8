// Stands in for the Unity engine's GUILayoutOption: a layout hint, which nothing here lays out.
namespace UnityEngine
{
    public class GUILayoutOption
    {
    }
}
