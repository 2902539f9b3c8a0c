// Stand-in for the engine (UnityEngine): Debug logging to standard output, raising Application.logMessageReceivedThreaded.
using System;
using System.Linq;

namespace UnityEngine
{
    // The numeric values go on the wire (RPC_TrackingService).
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string condition, string stackTrace)
        {
            // As in the engine, a trace holds no frames of the runtime's reflection, which differ from one call of a method
            // to the next (the game reports an error again when its trace differs).
            stackTrace = string.Join("\n", (stackTrace ?? (type == LogType.Error ? Environment.StackTrace : "")).Split('\n')
                .Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_") && !l.Contains("System.RuntimeMethodHandle.")));
            string prefix = type switch { LogType.Error => "ERROR: ", LogType.Exception => "EXCEPTION: ", LogType.Warning => "WARNING: ", LogType.Assert => "ASSERT: ", _ => "" };
            Console.Out.WriteLine(prefix + condition + (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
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
