/*
 * Tracks one queued playback of a clip through a state machine that AudioManager advances once per
 * frame. An action built from bundle and asset names starts at WaitLoad and loads its clip through
 * ResourcesManager, while one built from a clip starts at Inited; both then move through Playing,
 * Finish, WaitRelease and Released. The action never touches an AudioSource itself: it adds up the
 * elapsed time fed in by CountTime and compares it with the clip length to decide when a
 * play-through ends. PlayComplete uses PlayTimes to choose between replaying and finishing, and
 * FinishCallback hands the clip to the registered callbacks.
 */
using UnityEngine;


namespace UnityFramework
{
    public class AudioAction
    {
#region 播放队列
        public enum EAudioActionState
        {
            None,
            WaitLoad,
            Loading,
            Inited,
            Playing,
            Pause,
            Finish,
            WaitRelease,
            Released,
        }

        /// <summary>
        /// Public, and written by the manager as well, for example when it turns WaitRelease
        /// straight into Released.
        /// </summary>
        public EAudioActionState State;

       
#endregion

        public bool Overlay = false;
        public AudioClip Clip { get; private set; }
        public string SourceName { get; private set; }
        /// <summary>
        /// The clip constructor sets this to false, so by default ReleaseAuido unloads sample data
        /// only for clips this class loaded itself from a bundle.
        /// </summary>
        public bool AutoRelease = true;
        /// <summary>
        /// Counts the remaining play-throughs; zero or a negative value makes PlayComplete replay
        /// the clip indefinitely.
        /// </summary>
        public int PlayTimes = 1;


        private float _countTime;
        private float _clipLength;
        private string _assetBundleName;
        private string _audioName;

        private Callback<AudioClip> _finishCallBack = null;

        public AudioAction(AudioClip cl, string sourceName)
        {
            Clip = cl;
            SourceName = sourceName;
            State = EAudioActionState.Inited;
            if (Clip != null)
            {
                _clipLength = Clip.length;
            }
            AutoRelease = false;
        }

        public AudioAction(string assetBundleName, string audioName, string sourceName)
        {
            _assetBundleName = assetBundleName;
            _audioName = audioName;
            SourceName = sourceName;
            State = EAudioActionState.WaitLoad;
        }

        public void Play()
        {
            State = EAudioActionState.Playing;
        }

        public void Pause()
        {
            State = EAudioActionState.Pause;
        }

        public void UnPause()
        {
            State = EAudioActionState.Playing;
        }

        public void Stop()
        {
            State = EAudioActionState.Finish;
        }

        public void CountTime(float time)
        {
            _countTime += time;
        }

        public bool TimeUp()
        {
            return _countTime >= _clipLength;
        }

        public void PlayComplete()
        {
            // Resetting the counter lets the next pass be timed from zero.
            _countTime = 0;
            // Example: PlayTimes 2 becomes 1 after the first pass and returns to Inited so the
            // manager plays it again, then becomes 0 and finishes; with -1 this branch is skipped
            // and the action keeps looping.
            if (PlayTimes > 0)
            {
                PlayTimes--;
                if (PlayTimes == 0)
                {
                    State = EAudioActionState.Finish;
                }
                else
                {
                    State = EAudioActionState.Inited;
                }
            }
            else
            {
                State = EAudioActionState.Inited;
            }
        }

        public void SetFinishCallback(Callback<AudioClip> cb)
        {
            if (cb != null)
            {
                // Handlers are combined, so each one registered gets the clip when the action
                // finishes.
                _finishCallBack += cb;
            }
        }

        public void FinishCallback()
        {
            if (_finishCallBack != null)
            {
                _finishCallBack(Clip);
            }
            State = EAudioActionState.WaitRelease;
        }

        public void LoadAudio()
        {
            // With either name empty nothing happens and the state stays WaitLoad, so the manager
            // calls this again on every frame.
            if (!string.IsNullOrEmpty(_assetBundleName) && !string.IsNullOrEmpty(_audioName))
            {
                State = EAudioActionState.Loading;

                AssetItem item = new AssetItem(_assetBundleName, _audioName).SetFinishCallBack(LoadAudioComplate).SetHotUpdate(true);
                ResourcesManager.Instance.Load(item);
            }
        }

        void LoadAudioComplate(AssetItem item)
        {
            if (item != null)
            {
                // Only the first asset name of the item is looked at.
                string assetName = item.AssetNameList[0];
                Object obj = null;
                if (item.AssetObjectDic.TryGetValue(assetName, out obj))
                {
                    AudioClip clip = (AudioClip)obj;
                    // A clip that compares equal to null skips playback and goes straight to
                    // WaitRelease, so callbacks registered on this action are never called.
                    if (clip == null)
                    {
                        Debug.LogError("加载音频失败 AssetName = " + item.AssetBundleName + " AudioName = " + assetName);
                        State = EAudioActionState.WaitRelease;
                    }
                    else
                    {
                        Clip = clip;
                        if (!Clip.preloadAudioData)
                        {
                            // Sample data of clips not set to preload is loaded here, before the
                            // manager moves the action on to Playing.
                            Clip.LoadAudioData();
                        }
                        State = EAudioActionState.Inited;
                        _clipLength = Clip.length;
                    }
                }
                // The item is handed back to ResourcesManager whether or not the clip was found.
                ResourcesManager.Instance.UnLoad(item);
            }
        }

        public void ReleaseAuido()
        {
            if (Clip != null)
            {
                Clip.UnloadAudioData();
            }
            State = EAudioActionState.Released;
        }
    }
}
