// Stands in for the Unity engine's Application: the log message event and the two data folders,
// which the host may point anywhere.
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string streamingAssetsPath { get; set; } = "Assets/StreamingAssets";

        public static string persistentDataPath { get; set; } = "PersistentData";

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            System.Console.WriteLine(condition);
            if (logMessageReceived != null)
            {
                logMessageReceived(condition, stackTrace, type);
            }
        }
    }
}
