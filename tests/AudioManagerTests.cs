/*
 * Exercises AudioManager through the engine loop. Each test gets a freshly built manager and reads
 * its first two AudioSource components as the music and sound channels. It advances game time with
 * EngineHost.RunFrame, then checks the sources and AudioAction.State. Both asset roots point into
 * a per-test temporary folder, where WriteWav writes WAV files that the bundle-loading calls read
 * by folder and asset name. Dispose deletes the folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using State = UnityFramework.AudioAction.EAudioActionState;

namespace UnityFramework.Tests
{
    public class AudioManagerTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp directory gives each test instance its own folder; nothing
        /// is created on disk until WriteWav runs.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly AudioManager _audio;
        private readonly AudioSource _music;
        private readonly AudioSource _sound;

        public AudioManagerTests()
        {
            // Destroying the root makes AudioManager.Instance build a new manager.
            UnityEngine.Object.Destroy(GameObject.Find("[Audio]"));
            _audio = AudioManager.Instance;
            // The tests read index 0 as the music channel and index 1 as the sound channel; a
            // channel played by name later shows up as index 2.
            _music = Sources()[0];
            _sound = Sources()[1];
            // Both asset roots are redirected into the temporary folder, so bundle lookups find
            // only the WAV files this test wrote.
            Application.streamingAssetsPath = Path.Combine(_folder, "streaming");
            Application.persistentDataPath = Path.Combine(_folder, "persistent");
        }

        public void Dispose()
        {
            // The folder exists only if a test wrote a WAV, and Directory.Delete throws on a
            // missing directory; the recursive delete removes both roots.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private AudioSource[] Sources()
        {
            return _audio.gameObject.GetComponents<AudioSource>();
        }

        private static AudioClip Clip(string name, float seconds)
        {
            // Sample count is seconds times the 1000 Hz rate, mono and not streamed, so 0.5
            // seconds gives 500 samples and a 0.5 second length; the cast truncates fractions of a
            // millisecond.
            return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        }

        private static void Frames(int count, float deltaTime)
        {
            // Every frame has the same length, so Frames(3, 0.1f) advances 0.3 seconds of game
            // time.
            for (int i = 0; i < count; i++)
            {
                EngineHost.RunFrame(deltaTime);
            }
        }

        // A silent 8 kHz, 8 bit mono WAV file, 8000 bytes a second.
        private static void WriteWav(string folder, string name, float seconds)
        {
            Directory.CreateDirectory(folder);
            // Byte count of the sample data, truncated toward zero: 0.25 seconds gives 2000 bytes
            // and 0.5 gives 4000.
            int dataSize = (int)(8000 * seconds);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, name + ".wav"))))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after this field: the WAVE tag (4), the fmt
                // chunk header and body (8 + 16) and the data header (8) make 36, plus the
                // samples.
                writer.Write(36 + dataSize);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // The 16-byte fmt body holds PCM format 1, one channel, 8000 samples and 8000
                // bytes a second, block align 1 and 8 bits per sample, each written little-endian
                // by BinaryWriter.
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(8000);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataSize);
                writer.Write(new byte[dataSize]);
            }
        }

        [Fact]
        public void Instance_is_made_once_under_its_path()
        {
            // The manager is expected as a child named AudioManager under the [Audio] root that
            // the constructor destroyed and Instance rebuilt.
            Transform child = GameObject.Find("[Audio]").transform.Find("AudioManager");

            Assert.Same(_audio.gameObject, child.gameObject);
            Assert.Same(_audio, AudioManager.Instance);
        }

        [Fact]
        public void Music_from_a_clip_loops_pauses_resumes_and_stops()
        {
            AudioClip theme = Clip("theme", 1f);
            AudioAction action = _audio.PlayMusic(theme);
            EngineHost.RunFrame(0.1f);
            Assert.True(_music.isPlaying);
            Assert.True(_music.loop);
            Assert.Same(theme, _music.clip);
            // Asking for the clip that is already playing returns the same action rather than
            // starting another.
            Assert.Same(action, _audio.PlayMusic(theme));

            // The 5 second frame after PushMusic checks that paused music neither runs down its 1
            // second clip nor releases itself.
            _audio.PushMusic();
            EngineHost.RunFrame(5f);
            Assert.False(_music.isPlaying);
            Assert.Equal(State.Pause, action.State);
            // With no clip, PlayMusic resumes the paused music at once, with no frame in between.
            _audio.PlayMusic();
            Assert.True(_music.isPlaying);

            _audio.PushMusic();
            // Asking again for the paused clip resumes the same action instead of creating a new
            // one.
            Assert.Same(action, _audio.PlayMusic(theme));
            Assert.True(_music.isPlaying);
            // Only this half second counts against the 1 second clip, so it is not restarted.
            EngineHost.RunFrame(0.5f);
            Assert.Equal(State.Playing, action.State);

            // The source stops only after frames have run, and the action is Released by the end
            // of these three frames.
            _audio.StopMusic();
            Frames(3, 0.1f);
            Assert.False(_music.isPlaying);
            Assert.Equal(State.Released, action.State);
        }

        [Fact]
        public void Music_from_a_bundle_plays_past_its_length_until_StopMusic()
        {
            // The file goes under streaming/music, matching the bundle and asset names passed to
            // PlayMusic.
            WriteWav(Path.Combine(Application.streamingAssetsPath, "music"), "theme", 0.5f);
            AudioAction action = _audio.PlayMusic("music", "theme");
            Frames(2, 0.1f);
            Assert.True(_music.isPlaying);
            Assert.Equal("theme", _music.clip.name);
            Assert.Equal(0.5f, _music.clip.length, 3);

            // Two seconds of frames, four times the clip length, pass before StopMusic, which
            // stops the source at once; release follows after later frames.
            Frames(2, 1f);
            _audio.StopMusic();
            Assert.False(_music.isPlaying);
            Frames(3, 0.1f);
            Assert.Equal(State.Released, action.State);
        }

        [Fact]
        public void A_hot_update_bundle_is_taken_before_the_streaming_one()
        {
            // The same asset name sits in both roots with lengths 1 and 0.25 seconds, so the
            // loaded clip's length shows which root was used.
            WriteWav(Path.Combine(Application.streamingAssetsPath, "sfx"), "hit", 1f);
            WriteWav(Path.Combine(Application.persistentDataPath, "sfx"), "hit", 0.25f);

            AudioAction action = _audio.PlaySound("sfx", "hit");
            EngineHost.RunFrame(0.1f);

            Assert.Equal(0.25f, action.Clip.length, 3);
        }

        [Fact]
        public void A_sound_plays_its_times_then_calls_back_once_and_is_released()
        {
            AudioClip step = Clip("step", 0.5f);
            List<AudioClip> finished = new List<AudioClip>();
            AudioAction action = _audio.PlaySound(step, false, 2, clip => finished.Add(clip));

            int starts = 0;
            // Ten quarter-second frames cover 2.5 seconds, enough for two 0.5 second plays and the
            // frames that finish and release the action.
            for (int i = 0; i < 10; i++)
            {
                State before = action.State;
                EngineHost.RunFrame(0.25f);
                // A start is counted on each frame where the state turns to Playing, so reaching
                // two requires the action to leave Playing between its plays.
                if (before != State.Playing && action.State == State.Playing)
                {
                    starts++;
                    Assert.True(_sound.isPlaying);
                    Assert.Empty(finished);
                }
            }

            Assert.Equal(2, starts);
            // After both plays, the callback has run exactly once and was passed the clip.
            Assert.Equal(new[] { step }, finished);
            Assert.Equal(State.Released, action.State);
        }

        [Fact]
        public void An_overlay_sound_plays_one_shot_and_PauseAudio_leaves_it()
        {
            AudioAction action = _audio.PlaySound(Clip("coin", 1f), true);
            EngineHost.RunFrame(0.1f);
            Assert.True(_sound.isPlaying);
            // A one-shot play leaves the source's clip null even though the source reports
            // playing.
            Assert.Null(_sound.clip);

            _audio.PauseAudio("sound");

            Assert.True(_sound.isPlaying);
            Assert.Equal(State.Playing, action.State);

            // The overlay's end leaves the channel to the sound that took it meanwhile.
            AudioAction step = _audio.PlaySound(Clip("step", 10f));
            // One second of frames ends the 1 second overlay while the 10 second step is still
            // running, so the pause that follows must reach step.
            Frames(2, 0.5f);
            _audio.PauseAudio("sound");
            Assert.Equal(State.Pause, step.State);
        }

        [Fact]
        public void A_sound_from_a_bundle_plays_calls_back_and_unloads_its_clip()
        {
            WriteWav(Path.Combine(Application.streamingAssetsPath, "sfx"), "hit", 0.25f);
            AudioClip finished = null;
            AudioAction action = _audio.PlaySound("sfx", "hit", false, clip => finished = clip);
            Frames(2, 0.1f);
            Assert.True(_sound.isPlaying);
            // While playing, the clip's data is Loaded; once the 0.25 second clip ends, the
            // callback gets the same clip, still alive by UnityEngine.Object's bool conversion,
            // with its data Unloaded.
            Assert.Equal(AudioDataLoadState.Loaded, action.Clip.loadState);

            Frames(6, 0.1f);

            Assert.Same(action.Clip, finished);
            Assert.True(finished);
            Assert.Equal(AudioDataLoadState.Unloaded, finished.loadState);
            Assert.Equal(State.Released, action.State);
        }

        [Fact]
        public void A_missing_asset_logs_an_error_plays_nothing_and_is_released()
        {
            // The bundle folder exists but has no file named missing.
            Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "sfx"));
            AudioAction action = _audio.PlaySound("sfx", "missing");
            // Even with AutoRelease turned off, the action is expected to end Released after the
            // failed load.
            action.AutoRelease = false;

            var logs = Logs.During(() => Frames(3, 0.1f));

            Assert.Contains(logs, log => log.type == LogType.Error && log.message.StartsWith("加载音频失败"));
            Assert.False(_sound.isPlaying);
            Assert.Equal(State.Released, action.State);
        }

        [Fact]
        public void Pausing_continuing_and_stopping_sounds_leave_the_music_alone()
        {
            _audio.PlayMusic(Clip("theme", 10f));
            _audio.PlaySound(Clip("step", 10f));
            EngineHost.RunFrame(0.1f);

            // Pause, continue and stop take effect without a frame between them, and the music
            // source keeps playing through all three.
            _audio.PauseSound();
            Assert.False(_sound.isPlaying);
            Assert.True(_music.isPlaying);
            _audio.ContinueSound();
            Assert.True(_sound.isPlaying);
            _audio.StopSound();
            Assert.False(_sound.isPlaying);
            Assert.True(_music.isPlaying);
        }

        [Fact]
        public void StopSound_by_clip_or_by_name_stops_the_channel_playing_it()
        {
            _audio.PlayMusic(Clip("theme", 10f));
            AudioClip step = Clip("step", 10f);
            _audio.PlaySound(step);
            _audio.PlayAudio(Clip("hello", 10f), "voice");
            EngineHost.RunFrame(0.1f);
            AudioSource voice = Sources()[2];

            // A clip object or a clip name stops whichever channel plays it, here sound and then
            // voice, and the music keeps playing.
            _audio.StopSound(step);
            Assert.False(_sound.isPlaying);
            Assert.True(voice.isPlaying);
            _audio.StopSound("hello");
            Assert.False(voice.isPlaying);
            Assert.True(_music.isPlaying);
        }

        [Fact]
        public void A_new_channel_starts_at_the_sound_volume()
        {
            // Both volumes are set before the voice channel exists, and the new channel takes the
            // sound volume, 0.4, not the music's 0.2.
            _audio.SetMusicVolume(0.2f);
            _audio.SetSoundVolume(0.4f);
            _audio.PlayAudio(Clip("hello", 1f), "voice");
            EngineHost.RunFrame(0.1f);
            AudioSource voice = Sources()[2];
            Assert.Equal(0.2f, _music.volume);
            Assert.Equal(0.4f, voice.volume);

            // SetSourceVolume changes only the named channel and leaves the sound channel at 0.4.
            _audio.SetSourceVolume("voice", 0.6f);
            Assert.Equal(0.6f, voice.volume);
            Assert.Equal(0.4f, _sound.volume);
        }

        [Fact]
        public void A_named_channel_plays_pauses_and_stops_by_its_name()
        {
            AudioClip hello = Clip("hello", 10f);
            int finishes = 0;
            AudioAction action = _audio.PlayAudio(hello, "voice", false, 1, clip => finishes++);
            EngineHost.RunFrame(0.1f);
            AudioSource voice = Sources()[2];
            Assert.True(voice.isPlaying);
            Assert.Same(hello, voice.clip);
            Assert.False(_sound.isPlaying);

            _audio.PauseAudio("voice");
            Assert.False(voice.isPlaying);
            _audio.UnPauseAudio("voice");
            Assert.True(voice.isPlaying);
            _audio.StopAudio("voice");
            Assert.False(voice.isPlaying);
            // The stopped action leaves the channel, so a new play at once does not stop it again.
            _audio.PlayAudio(Clip("again", 10f), "voice");
            Frames(3, 0.1f);
            // After the second play and three frames, the stopped action's callback has run
            // exactly once.
            Assert.Equal(1, finishes);
            Assert.Equal(State.Released, action.State);

            AudioClip reported = hello;
            // A null clip gives no action and calls the callback with null, replacing the non-null
            // value it was seeded with.
            Assert.Null(_audio.PlayAudio(null, "voice", false, 1, clip => reported = clip));
            Assert.Null(reported);
        }
    }
}
