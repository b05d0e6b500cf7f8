// Stands in for the Unity engine's AudioDataLoadState: whether a clip's audio data is loaded.
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded,
        Loaded,
    }
}
