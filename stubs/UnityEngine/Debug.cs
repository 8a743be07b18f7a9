// Stand-in for Unity's Debug and LogType, written for this project's scripts.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    /// <summary>Writes each message to standard output as "[Level] message".</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message) => Console.WriteLine("[" + type + "] " + message);
    }
}
