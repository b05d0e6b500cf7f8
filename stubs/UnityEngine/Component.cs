// Stands in for the Unity engine's Component: the part of a GameObject that it was added to.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }
}
