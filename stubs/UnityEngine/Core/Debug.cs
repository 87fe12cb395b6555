// Stand-in for Unity's UnityEngine.Debug: log lines go to the console (standard error, so that standard
// output stays free for the start's screen) and raise Application.logMessageReceived; drawing does nothing.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object consoleLock = new object();
        static readonly Logger logInstance = new Logger();

        public static ILogger logger
        {
            get { return logInstance; }
        }

        public static ILogger unityLogger
        {
            get { return logInstance; }
        }

        public static bool isDebugBuild
        {
            // Always false here; Unity gives true in the editor and in development builds.
            get { return false; }
        }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            // Only logEnabled is checked here, not filterLogType; Unity's logger drops messages
            // whose type is below that filter.
            if (!logInstance.logEnabled)
            {
                return;
            }
            lock (consoleLock)
            {
                Console.Error.WriteLine("[" + type + "] " + message);
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static string Trace()
        {
            return new StackTrace(2, false).ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        /// <summary>
        /// The context object is dropped here; Unity uses it to select the object in the editor
        /// when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), Trace());
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message), Trace());
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), "");
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            LogFormat(format, args);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args), "");
        }

        public static void LogWarningFormat(Object context, string format, params object[] args)
        {
            LogWarningFormat(format, args);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), Trace());
        }

        public static void LogErrorFormat(Object context, string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), Trace());
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", Trace());
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Text(message), Trace());
            }
        }

        /// <summary>
        /// Does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }

    // Stand-in for Unity's UnityEngine.ILogger: only the switch the game turns.
    public interface ILogger
    {
        bool logEnabled { get; set; }

        LogType filterLogType { get; set; }
    }

    // Stand-in for Unity's UnityEngine.Logger: Debug's logger, on by default.
    public class Logger : ILogger
    {
        public Logger()
        {
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public bool logEnabled { get; set; }

        public LogType filterLogType { get; set; }
    }
}
