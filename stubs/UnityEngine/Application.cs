// Stand-in for the Unity engine (UnityEngine): Application, Screen, SystemInfo, QualitySettings, RemoteSettings, SceneManager (an Android phone).
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public partial class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static NetworkReachability? s_Network;
        internal static bool s_Quit;

        internal static void ResetState() { s_Network = null; s_Quit = false; targetFrameRate = -1; }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action<bool> focusChanged;
        internal static void RaiseFocus(bool focus) { try { focusChanged?.Invoke(focus); } catch (Exception e) { Debug.LogException(e); } }
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stack, type); logMessageReceivedThreaded?.Invoke(condition, stack, type); } catch { }
        }

        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => Engine.Setting("STANDIN_APP_VERSION", "1.0");
        public static string unityVersion => "2019.4.40f1";
        public static string identifier => Engine.Setting("STANDIN_APP_ID", "com.example.arena");
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability
        {
            get
            {
                if (s_Network.HasValue) return s_Network.Value;
                switch ((Engine.Setting("STANDIN_NETWORK", "wifi") ?? "wifi").ToLowerInvariant())
                {
                    case "none": case "off": return NetworkReachability.NotReachable;
                    case "carrier": case "mobile": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }
        public static bool isQuitting => s_Quit;

        public static void OpenURL(string url)
        {
            // The address is only recorded in Engine.OpenedUrls and printed; Unity hands it to the
            // system to open.
            Engine.OpenedUrls.Add(url);
            ConsoleHost.Out.WriteLine("[device] open url " + url);
        }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod == null) return false;
            // No device is asked: the identifier and tracking flag come from settings, and the
            // callback runs later through Engine.Post with an empty error.
            string id = Engine.Setting("STANDIN_ADVERTISING_ID", "38400000-8cf0-11bd-b23e-10b96e40000d");
            bool tracking = Engine.Setting("STANDIN_AD_TRACKING", "1") != "0";
            Engine.Post(() => delegateMethod(id, tracking, ""));
            return true;
        }
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public partial class Screen
    {
        static int? s_W, s_H;
        public static int width { get => s_W ?? Engine.SettingInt("STANDIN_SCREEN_WIDTH", 1920); internal set => s_W = value; }
        public static int height { get => s_H ?? Engine.SettingInt("STANDIN_SCREEN_HEIGHT", 1080); internal set => s_H = value; }
        /// <summary>
        /// The whole screen here; Unity can give a smaller area clear of notches.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public partial class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var s = Engine.Setting("STANDIN_DEVICE_ID");
                if (!string.IsNullOrEmpty(s)) return s;
                var f = Path.Combine(Engine.DataDir, "device-id");
                try
                {
                    if (File.Exists(f)) { var t = File.ReadAllText(f).Trim(); if (t.Length > 0) return t; }
                    var id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(f, id);
                    return id;
                }
                catch { return "standin-device"; }
            }
        }
        public static string deviceModel => Engine.Setting("STANDIN_DEVICE_MODEL", "StandIn Phone");
        public static string operatingSystem => Engine.Setting("STANDIN_OS", "Android OS 10 / API-29");
    }

    public partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public partial class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static Dictionary<string, string> s_Values;
        /// <summary>
        /// Unity fetches these from its online service; here they come once from a local file of
        /// key=value lines, skipping blanks and lines starting with #, split at the first =.
        /// </summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                var d = new Dictionary<string, string>();
                var file = Engine.Setting("STANDIN_REMOTE_SETTINGS_FILE");
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var l = line.Trim();
                        if (l.Length == 0 || l.StartsWith("#")) continue;
                        int eq = l.IndexOf('=');
                        if (eq > 0) d[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim();
                    }
                return s_Values = d;
            }
        }
        internal static void ResetState() => s_Values = null;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
    }
}

// Imported by the game's scripts; a namespace exists in the stand-in only with a type in it.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
}
