// Stands in for the Unity engine's Input: the number of fingers on the screen, set by the host.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get; set; }
    }
}
