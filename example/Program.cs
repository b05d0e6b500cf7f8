using System;
using UnityEngine;
using UnityFramework;

// Does the Unity engine's part for a try: plays a music and a sound from a bundle folder of WAV
// files, with the log console shown, then prints what the console window drew.
namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("usage: dotnet run --project example -- <streamingAssets folder> <bundle> <music> <sound>");
                return 2;
            }
            Application.streamingAssetsPath = args[0];
            // The console hooks the log and the frame loop when it is made.
            _ = ULogConsole.Instance;

            bool soundFinished = false;
            AudioAction music = AudioManager.Instance.PlayMusic(args[1], args[2]);
            AudioAction sound = AudioManager.Instance.PlaySound(args[1], args[3], false, clip =>
            {
                soundFinished = true;
                Debug.Log("sound finished: " + clip.name + ", " + clip.length + " s");
            });

            int frames = 0;
            // A sound that fails to load is released without its callback.
            while (!soundFinished && sound.State != AudioAction.EAudioActionState.Released)
            {
                EngineHost.RunFrame(1f / 60);
                frames++;
            }
            Debug.Log("frames run: " + frames + "; music " + (music.Clip ? music.Clip.name : "not loaded") + ": " + music.State);
            AudioManager.Instance.StopMusic();
            EngineHost.RunFrame(1f / 60);

            Console.WriteLine("--- console window ---");
            foreach ((string text, Color color) in EngineHost.LastFrame)
            {
                Console.WriteLine(text);
            }
            return 0;
        }
    }
}
