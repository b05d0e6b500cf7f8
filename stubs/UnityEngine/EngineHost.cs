// Stands in for the Unity engine's player loop, for the program that hosts the scripts (the
// example and the tests): RunFrame plays one frame, the GUI's texts of the last frame can be
// read, and a click on a control can be queued for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static List<(string text, Color color)> _drawing = new List<(string text, Color color)>();
        private static HashSet<string> _queuedClicks = new HashSet<string>();
        private static HashSet<string> _clicks = new HashSet<string>();

        public static IReadOnlyList<(string text, Color color)> LastFrame { get; private set; } = new List<(string text, Color color)>();

        public static void Click(string text)
        {
            _queuedClicks.Add(text);
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            _clicks = _queuedClicks;
            _queuedClicks = new HashSet<string>();
            SendToAll("Update");
            _drawing = new List<(string text, Color color)>();
            SendToAll("OnGUI");
            LastFrame = _drawing;
        }

        internal static void Draw(string text, Color color)
        {
            _drawing.Add((text, color));
        }

        internal static bool Clicked(string text)
        {
            return _clicks.Contains(text);
        }

        private static void SendToAll(string methodName)
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in GameObject.live)
            {
                behaviours.AddRange(gameObject.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour)
                {
                    behaviour.SendMessage(methodName);
                }
            }
        }
    }
}
