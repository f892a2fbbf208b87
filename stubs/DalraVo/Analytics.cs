// Stand-in for the analytics platforms behind DalraVo.TransportLayer.AnalyticManager (GameAnalytics, Firebase, Facebook): records each event and user property they receive and prints it as an `[analytics] ...` line.
using System.Collections.Generic;
using System.Linq;

namespace StandIn.Services
{
    public static class Analytics
    {
        public class Event
        {
            public string Platform;
            public string Name;
            public float? Value;
            public Dictionary<string, object> Parameters;
        }

        public static readonly List<Event> Events = new List<Event>();
        // "Platform/name" -> value
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        static Analytics()
        {
            Engine.ResetHandlers += () => { Events.Clear(); UserProperties.Clear(); };
        }

        /// <summary>
        /// Nothing leaves the process: each event is only kept in Events and printed, whereas the
        /// real analytics SDKs queue events and upload them to their servers.
        /// </summary>
        public static void LogEvent(string platform, string name, float? value, Dictionary<string, object> parameters)
        {
            Events.Add(new Event { Platform = platform, Name = name, Value = value, Parameters = parameters });
            ConsoleHost.Out.WriteLine("[analytics] " + platform + " event " + name + (value != null ? " " + value : "")
                + (parameters != null ? " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) : ""));
        }

        public static void SetUserProperty(string platform, string name, string value)
        {
            UserProperties[platform + "/" + name] = value;
            ConsoleHost.Out.WriteLine("[analytics] " + platform + " user property " + name + " = " + value);
        }
    }
}
