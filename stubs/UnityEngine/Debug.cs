// Stands in for the Unity engine's Debug: each message goes to standard output and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message.ToString(), "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(message.ToString(), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(message.ToString(), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }
}
