using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// Draws the managed memory in use on the console's GUI.
    /// </summary>
    public class MemoryDetector
    {
        public MemoryDetector(ULogConsole console)
        {
            console.onGUICallback += OnGUI;
        }

        void OnGUI()
        {
            float megabytes = System.GC.GetTotalMemory(false) / (1024f * 1024f);
            GUI.Label(new Rect(10, 70, 400, 60), string.Format("Memory: {0:F1} MB", megabytes));
        }
    }
}
