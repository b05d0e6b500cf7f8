/*
 * Owns the AudioSource components on the manager's GameObject, each stored under a source name,
 * and drives every queued AudioAction once per frame from Update. PlayAudio, PlayMusic and
 * PlaySound only create an action and append it to _soundPlayAction. The actual AudioSource call
 * happens on a later Update, once the action reaches Inited, and finishing, callbacks and release
 * are likewise spread over the frames that follow. Each source remembers the one non-overlay
 * action playing on it, and pause, unpause and stop act on that action. The names "music" and
 * "sound" are created at init; any other name gets its own AudioSource the first time it is looked
 * up.
 */
using UnityEngine;
using System.Collections.Generic;


namespace UnityFramework
{
    [MonoSingletonPath("[Audio]/AudioManager")]
    public class AudioManager : ManagerBase, ISingleton
    {

        /// <summary>
        /// Pairs a source with the non-overlay action currently playing on it, or null when the
        /// source is idle.
        /// </summary>
        class AudioSourceCache
        {
            public AudioSource AudioSource;
            public AudioAction PlayingAction;

            public AudioSourceCache(AudioSource source)
            {
                AudioSource = source;
            }
        }

        private AudioSource _audioMusic;
        private AudioSource _audioSound;
        private bool _soundPausing;

        private List<AudioAction> _soundPlayAction;
        private List<AudioAction> _releaseAction;

        private Dictionary<string, AudioSourceCache> _audioSourceDic;

        public static AudioManager Instance
        {
            get
            {
                return MonoSingletonProperty<AudioManager>.Instance;
            }
        }

        /// <summary>
        /// Must run before Update or any play call, since those use the dictionary and lists
        /// created here.
        /// </summary>
        public void OnSingletonInit()
        {
            _audioSourceDic = new Dictionary<string, AudioSourceCache>();

            //music
            _audioMusic = this.gameObject.AddComponent<AudioSource>();
            _audioMusic.loop = true;
            // The music source loops on its own, in addition to the action replaying it when its
            // PlayTimes is negative.
            _audioSourceDic.Add("music", new AudioSourceCache(_audioMusic));
            SetMusicVolume(1);

            //sound
            _audioSound = this.gameObject.AddComponent<AudioSource>();
            _soundPausing = false;
            _audioSourceDic.Add("sound", new AudioSourceCache(_audioSound));
            SetSoundVolume(1);

            _soundPlayAction = new List<AudioAction>();
            _releaseAction = new List<AudioAction>();
        }

        void Update()
        {
            // Iterates over a copy because callbacks run from FinishCallback may queue new
            // actions, and changing the list inside a foreach over it would throw.
            AudioAction[] actionCopy = _soundPlayAction.ToArray();

            foreach (AudioAction action in actionCopy)
            {
                // Each action moves at most one state per frame, so a finished action takes three
                // frames to leave the queue: Finish runs the callbacks and becomes WaitRelease,
                // that becomes Released, and Released is collected here.
                switch (action.State)
                {
                    case AudioAction.EAudioActionState.None:
                        break;
                    case AudioAction.EAudioActionState.WaitLoad:
                        // Starts the load; the action sits in Loading until ResourcesManager's
                        // callback moves it to Inited or WaitRelease.
                        action.LoadAudio();
                        break;
                    case AudioAction.EAudioActionState.Loading:
                        break;
                    case AudioAction.EAudioActionState.Inited:
                        PlayAudio(action);
                        break;
                    case AudioAction.EAudioActionState.Playing:
                        // Time accumulates only in the Playing state, so a paused action does not
                        // advance; the timing follows Time.deltaTime, not the AudioSource's actual
                        // playback position.
                        action.CountTime(Time.deltaTime);
                        if (action.TimeUp())
                        {
                            AudioSourceCache source = GetAudioSource(action.SourceName);
                            // Another action may already own the source, so the slot is cleared
                            // only when it still points at this one.
                            if (source.PlayingAction == action)
                            {
                                source.PlayingAction = null;
                            }
                            // PlayComplete may send the action back to Inited, in which case the
                            // next frame plays it again from the start.
                            action.PlayComplete();
                        }
                        break;
                    case AudioAction.EAudioActionState.Pause:
                        break;
                    case AudioAction.EAudioActionState.Finish:
                        action.FinishCallback();
                        break;
                    case AudioAction.EAudioActionState.WaitRelease:
                        // Clip data is unloaded only for actions marked for it; either way the
                        // action reaches Released and is removed on the following frame.
                        if (action.AutoRelease)
                        {
                            action.ReleaseAuido();
                        }
                        else
                        {
                            action.State = AudioAction.EAudioActionState.Released;
                        }
                        break;
                    case AudioAction.EAudioActionState.Released:
                        _releaseAction.Add(action);
                        break;
                }
            }

            //删除操作队列
            foreach (AudioAction ac in _releaseAction)
            {
                // Removal happens after the walk so the queue is not changed while it is being
                // enumerated.
                _soundPlayAction.Remove(ac);
            }

            _releaseAction.Clear();
        }

        public void SetMusicVolume(float volume)
        {
            SetSourceVolume("music", volume);
        }

        public void SetSoundVolume(float volume)
        {
            SetSourceVolume("sound", volume);
        }

        public void SetSourceVolume(string name, float volume)
        {
            AudioSourceCache source = GetAudioSource(name);
            if (source != null)
            {
                source.AudioSource.volume = volume;
            }
        }

        AudioSourceCache GetAudioSource(string name)
        {
            AudioSourceCache source = null;
            // A null or empty name returns null, and an unknown name is created on demand, so a
            // misspelt source name makes a new AudioSource instead of failing.
            if (!string.IsNullOrEmpty(name))
            {
                _audioSourceDic.TryGetValue(name, out source);
                if (source == null)
                {
                    source = AddAudioSource(name);
                }
            }
            return source;
        }

        AudioSourceCache AddAudioSource(string name)
        {
            AudioSourceCache source = null;
            _audioSourceDic.TryGetValue(name, out source);

            if (source == null)
            {
                AudioSource newSource = this.gameObject.AddComponent<AudioSource>();
                // New sources start at the volume of the sound source, not the music source.
                newSource.volume = _audioSound.volume;
                // Clears a key that maps to null so the Add below cannot fail on a duplicate key.
                _audioSourceDic.Remove(name);
                source = new AudioSourceCache(newSource);
                _audioSourceDic.Add(name, source);
            }

            return source;
        }

        public AudioAction PlayAudio(string bundleName, string audioName, string sourceName, bool overlay = false,
            Callback<AudioClip> callBack = null
        )
        {
            // Nothing is loaded yet; the first Update that sees WaitLoad starts the load.
            AudioAction action = new AudioAction(bundleName, audioName, sourceName);
            action.Overlay = overlay;
            action.SetFinishCallback(callBack);
            _soundPlayAction.Add(action);
            return action;
        }

        public AudioAction PlayAudio(AudioClip clip, string sourceName, bool overlay = false, int playTimes = 1,
            Callback<AudioClip> callBack = null
        )
        {

            // A null clip queues nothing: the callback runs right away with null and the caller
            // gets null back.
            if (clip == null)
            {
                if (callBack != null)
                {
                    callBack(null);
                }
                return null;
            }
            else
            {
                AudioAction action = new AudioAction(clip, sourceName);
                action.Overlay = overlay;
                action.PlayTimes = playTimes;
                action.SetFinishCallback(callBack);
                _soundPlayAction.Add(action);
                return action;
            }
        }

        void PlayAudio(AudioAction audioAction)
        {
            if (audioAction != null)
            {
                AudioSourceCache cache = GetAudioSource(audioAction.SourceName);
                // Whatever non-overlay action owns the source is stopped first, even when the new
                // action is an overlay; the stopped action goes to Finish and its callbacks run on
                // a later frame.
                if (cache.PlayingAction != null)
                {
                    StopAudio(cache);
                }

                // Non-overlay playback replaces the source's clip and becomes the source's
                // PlayingAction.
                if (!audioAction.Overlay)
                {
                    cache.AudioSource.clip = audioAction.Clip;
                    cache.AudioSource.Play();
                    audioAction.Play();
                    cache.PlayingAction = audioAction;
                }
                else
                {
                    // PlayOneShot mixes the clip over whatever the source is playing and is not
                    // stored as PlayingAction, so PauseAudio and StopAudio by name do not reach
                    // this action; it still times out and finishes through Update.
                    cache.AudioSource.PlayOneShot(audioAction.Clip);
                    audioAction.Play();
                }
            }

        }

        public void PauseAudio(string sourceName)
        {
            AudioSourceCache source = GetAudioSource(sourceName);
            // Acts only when a non-overlay action is playing on the source; looking up an unknown
            // name still adds a source before this check.
            if (source != null && source.PlayingAction != null)
            {
                source.AudioSource.Pause();
                source.PlayingAction.Pause();
            }
        }

        public void UnPauseAudio(string sourceName)
        {
            AudioSourceCache source = GetAudioSource(sourceName);
            if (source != null && source.PlayingAction != null)
            {
                source.AudioSource.UnPause();
                source.PlayingAction.UnPause();
            }
        }

        public void StopAudio(string sourceName)
        {
            AudioSourceCache source = GetAudioSource(sourceName);
            StopAudio(source);
        }

        void StopAudio(AudioSourceCache audioSourceCache)
        {
            if (audioSourceCache != null && audioSourceCache.PlayingAction != null)
            {
                audioSourceCache.AudioSource.Stop();
                audioSourceCache.PlayingAction.Stop();
                audioSourceCache.PlayingAction = null;
            }
        }

        #region 音乐接口

        /// <summary>
        /// Same as ContinueMusic: resumes paused music, and has no effect when nothing is tracked
        /// on the music source.
        /// </summary>
        public void PlayMusic()
        {
            UnPauseAudio("music");
        }

        /// <summary>
        /// Pauses the music; ContinueMusic or the parameterless PlayMusic resumes it.
        /// </summary>
        public void PushMusic()
        {
            PauseAudio("music");
        }

        public AudioAction PlayMusic(string bundleName, string musicName)
        {
            AudioAction action = PlayAudio(bundleName, musicName, "music");
            // The action is returned before anything is loaded, so PlayTimes can still be set
            // here.
            action.PlayTimes = -1;
            return action;
        }

        public AudioAction PlayMusic(AudioClip clip)
        {
            if (clip == null)
            {
                return null;
            }
            else
            {
                AudioSourceCache cache = GetAudioSource("music");
                if (cache.PlayingAction != null)
                {
                    // Matching is by clip name: a paused clip with the same name is resumed, a
                    // playing one is returned as is, and any other case queues a new action, which
                    // stops the old one when it starts.
                    if (cache.PlayingAction.State == AudioAction.EAudioActionState.Pause)
                    {
                        if (cache.PlayingAction.Clip.name.Equals(clip.name))
                        {
                            UnPauseAudio("music");
                            return cache.PlayingAction;
                        }
                    }
                    else if (cache.PlayingAction.State == AudioAction.EAudioActionState.Playing)
                    {
                        if (cache.PlayingAction.Clip.name.Equals(clip.name))
                        {
                            return cache.PlayingAction;
                        }
                    }


                }
                // -1 plays times makes the music repeat until stopped.
                return PlayAudio(clip, "music", false, -1);
            }
        }


        public void ContinueMusic()
        {
            UnPauseAudio("music");
        }

        public void StopMusic()
        {
            StopAudio("music");
        }

        #endregion

        #region 音效接口

        public AudioAction PlaySound(string assetName, string soundName, bool overlay = false,
            Callback<AudioClip> callBack = null
        )
        {
            return PlayAudio(assetName, soundName, "sound", overlay, callBack);
        }

        public AudioAction PlaySound(AudioClip clip, bool overlay = false, int playTimes = 1,
            Callback<AudioClip> callBack = null
        )
        {
            return PlayAudio(clip, "sound", overlay, playTimes, callBack);
        }

        /// <summary>
        /// Covers every source except music, including ones created on demand under other names.
        /// </summary>
        public void PauseSound()
        {

            foreach (KeyValuePair<string, AudioSourceCache> pair in _audioSourceDic)
            {
                if (!pair.Key.Equals("music"))
                {
                    PauseAudio(pair.Key);
                }
            }
        }

        public void ContinueSound()
        {
            foreach (KeyValuePair<string, AudioSourceCache> pair in _audioSourceDic)
            {
                if (!pair.Key.Equals("music"))
                {
                    UnPauseAudio(pair.Key);
                }
            }
        }

        /// <summary>
        /// Compares clips by reference across every source, the music source included.
        /// </summary>
        public void StopSound(AudioClip clip)
        {
            if (clip != null)
            {

                foreach (KeyValuePair<string, AudioSourceCache> pair in _audioSourceDic)
                {

                    if (pair.Value.PlayingAction != null)
                    {

                        if (pair.Value.PlayingAction.Clip == clip)
                        {
                            // The key is already in the dictionary, so GetAudioSource finds it and
                            // the dictionary is not changed while it is enumerated.
                            StopAudio(pair.Key);
                        }
                    }
                }
            }
        }

        public void StopSound(string clipName)
        {
            if (clipName != null)
            {

                foreach (KeyValuePair<string, AudioSourceCache> pair in _audioSourceDic)
                {

                    // The Clip test uses Unity's object check, skipping actions whose clip is null
                    // or destroyed.
                    if (pair.Value.PlayingAction != null && pair.Value.PlayingAction.Clip)
                    {

                        // Matched by name across every source, music included.
                        if (pair.Value.PlayingAction.Clip.name.Equals(clipName))
                        {
                            StopAudio(pair.Key);
                        }
                    }
                }
            }
        }

        public void StopSound()
        {

            foreach (KeyValuePair<string, AudioSourceCache> pair in _audioSourceDic)
            {

                if (!pair.Key.Equals("music"))
                {
                    // A source whose tracked action is null is not stopped at all, even if
                    // one-shot overlays are sounding on it.
                    StopAudio(pair.Value);
                }
            }
        }

        #endregion
    }
}
