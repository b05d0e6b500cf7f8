// Stands in for the Unity engine's AudioClip: a name and a length in seconds, no samples; it
// keeps whether its audio data is loaded.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        public bool preloadAudioData { get; }

        public AudioDataLoadState loadState { get; private set; }

        internal AudioClip(string name, float length, bool preloadAudioData)
        {
            this.name = name;
            this.length = length;
            this.preloadAudioData = preloadAudioData;
            loadState = preloadAudioData ? AudioDataLoadState.Loaded : AudioDataLoadState.Unloaded;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, (float)lengthSamples / frequency, true);
        }

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }
    }
}
