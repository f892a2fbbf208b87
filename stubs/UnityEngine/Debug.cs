// Stand-in for the Unity engine (UnityEngine): Debug logging (kept in StandIn.Engine.Logs; STANDIN_LOG=1 prints all to stderr).
using System;
using StandIn;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public partial class Debug
    {
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, string text)
        {
            string tag = type == LogType.Log ? "" : "[" + type.ToString().ToLowerInvariant() + "] ";
            string line = tag + text;
            lock (Engine.Logs)
            {
                Engine.Logs.Add(line);
                int over = Engine.Logs.Count - Engine.MaxLogs;
                if (over > 0) Engine.Logs.RemoveRange(0, over);
            }
            if (type != LogType.Log || Engine.Setting("STANDIN_LOG") == "1")
            {
                try { Console.Error.WriteLine(line); } catch { }
            }
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }
        static string S(object o) => o == null ? "Null" : (o is Object uo && !uo ? "null" : o.ToString());

        public static void Log(object message) => Write(LogType.Log, S(message));
        public static void Log(object message, Object context) => Write(LogType.Log, S(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, S(message));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, S(message));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString() ?? "null exception");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogAssertion(object message) => Write(LogType.Assert, S(message));
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, S(message)); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, S(message)); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
}
