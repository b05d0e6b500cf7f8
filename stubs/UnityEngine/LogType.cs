// Stands in for the Unity engine's LogType: the kinds of log message.
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception,
    }
}
