using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// Counts the console's frames against Time.deltaTime and draws the frames per second,
    /// measured over each half second.
    /// </summary>
    public class FPSCounter
    {
        private const float UpdateInterval = 0.5f;

        private int _frames = 0;
        private float _time = 0;
        private float _fps = 0;

        public FPSCounter(ULogConsole console)
        {
            console.onUpdateCallback += Update;
            console.onGUICallback += OnGUI;
        }

        void Update()
        {
            _frames++;
            _time += Time.deltaTime;
            if (_time >= UpdateInterval)
            {
                _fps = _frames / _time;
                _frames = 0;
                _time = 0;
            }
        }

        void OnGUI()
        {
            GUI.Label(new Rect(10, 10, 400, 60), string.Format("FPS: {0:F1}", _fps));
        }
    }
}
