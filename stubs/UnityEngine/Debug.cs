// Stand-in for the Unity engine (UnityEngine): Debug logging (kept in StandIn.Engine.Logs; STANDIN_LOG=1 prints all to stderr).
using System;
using StandIn;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public partial class Debug
    {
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
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString() ?? "null exception");
        /// <summary>
        /// This stub drops the context object and logs only the exception. Unity attaches the
        /// context to the console entry so that object can be selected.
        /// </summary>
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
