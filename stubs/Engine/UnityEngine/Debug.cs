// Stand-in for the engine (UnityEngine): Debug logging to standard output, raising Application.logMessageReceivedThreaded.
using System;

namespace UnityEngine
{
    // The numeric values go on the wire (RPC_TrackingService).
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type switch { LogType.Error => "ERROR: ", LogType.Exception => "EXCEPTION: ", LogType.Warning => "WARNING: ", LogType.Assert => "ASSERT: ", _ => "" };
            Console.Out.WriteLine(prefix + condition + (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace ?? (type == LogType.Error ? Environment.StackTrace : ""), type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", null);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", null);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", null);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
