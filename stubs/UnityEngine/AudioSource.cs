// Stands in for the Unity engine's AudioSource: nothing is heard; it keeps the clip, loop and
// volume that the code sets and whether it is playing or paused.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        private bool _paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _paused = false;
        }

        public void Pause()
        {
            _paused = _paused || isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || _paused;
            _paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            isPlaying = true;
        }
    }
}
