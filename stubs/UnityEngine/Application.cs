// Stand-in for the Unity engine (UnityEngine): Application, Screen, SystemInfo, QualitySettings, RemoteSettings, SceneManager (an Android phone).
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public partial class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        static NetworkReachability? s_Network;
        internal static bool s_Quit;
        static SystemLanguage? s_Language;

        internal static void ResetState() { s_Network = null; s_Quit = false; targetFrameRate = -1; }

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        internal static void RaiseFocus(bool focus) { try { focusChanged?.Invoke(focus); } catch (Exception e) { Debug.LogException(e); } }
        public static void SimulateLowMemory() { try { lowMemory?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stack, type); logMessageReceivedThreaded?.Invoke(condition, stack, type); } catch { }
        }

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isConsolePlatform => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isBatchMode => false;
        public static bool runInBackground { get; set; }
        public static string version => Engine.Setting("STANDIN_APP_VERSION", "1.0");
        public static string unityVersion => "2019.4.40f1";
        public static string identifier => Engine.Setting("STANDIN_APP_ID", "com.example.arena");
        public static string bundleIdentifier => identifier;
        public static string productName => Engine.Setting("STANDIN_PRODUCT_NAME", "Arena");
        public static string companyName => Engine.Setting("STANDIN_COMPANY_NAME", "DalraVo");
        public static string installerName => "com.android.vending";
        public static string cloudProjectId => "";
        public static string buildGUID => "00000000000000000000000000000000";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string persistentDataPath => Engine.DataDir;
        public static string temporaryCachePath { get { var d = Path.Combine(Engine.DataDir, "cache"); Directory.CreateDirectory(d); return d; } }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string absoluteURL => "";
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (s_Language.HasValue) return s_Language.Value;
                return Enum.TryParse<SystemLanguage>(Engine.Setting("STANDIN_LANGUAGE", "English"), true, out var l) ? l : SystemLanguage.English;
            }
        }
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
        internal static void SetNetwork(NetworkReachability r) => s_Network = r;
        public static bool isQuitting => s_Quit;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => true;

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            ConsoleHost.Out.WriteLine("[device] open url " + url);
        }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (s_Quit) return;
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            s_Quit = true;
            try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var go in Engine.LiveObjects()) foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour) Messages.Send(c, "OnApplicationQuit");
        }
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod == null) return false;
            string id = Engine.Setting("STANDIN_ADVERTISING_ID", "38400000-8cf0-11bd-b23e-10b96e40000d");
            bool tracking = Engine.Setting("STANDIN_AD_TRACKING", "1") != "0";
            Engine.Post(() => delegateMethod(id, tracking, ""));
            return true;
        }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex == 0;
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => AsyncOperation.Done();
    }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public sealed partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public partial class Screen
    {
        static int? s_W, s_H;
        public static int width { get => s_W ?? Engine.SettingInt("STANDIN_SCREEN_WIDTH", 1920); internal set => s_W = value; }
        public static int height { get => s_H ?? Engine.SettingInt("STANDIN_SCREEN_HEIGHT", 1080); internal set => s_H = value; }
        public static float dpi => Engine.SettingFloat("STANDIN_SCREEN_DPI", 400f);
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Rect[] cutouts => new Rect[0];
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int w, int h, bool fullscreen) { s_W = w; s_H = h; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { s_W = w; s_H = h; }
    }

    public partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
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
        public static string deviceName => Engine.Setting("STANDIN_DEVICE_NAME", "standin");
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => Engine.Setting("STANDIN_OS", "Android OS 10 / API-29");
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => "ARM64";
        public static string graphicsDeviceName => "StandIn GPU";
        public static bool supportsVibration => true;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => true;
    }

    public partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static string[] names => new[] { "Low", "Medium", "High" };
        static int s_Level = 2;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => s_Level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
    }

    public partial class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        public static event Action BeforeFetchFromServer;
        public static event Action<bool, bool, int> Completed;

        static Dictionary<string, string> s_Values;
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
        public static void ForceUpdate()
        {
            s_Values = null;
            BeforeFetchFromServer?.Invoke();
            Engine.Post(() => { try { Updated?.Invoke(); Completed?.Invoke(true, true, 200); } catch (Exception e) { Debug.LogException(e); } });
        }
        public static bool WasLastUpdatedFromServer() => s_Values != null && s_Values.Count > 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetCount() => Values.Count;
        public static string[] GetKeys() => new List<string>(Values.Keys).ToArray();
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static long GetLong(string key, long defaultValue = 0) => Values.TryGetValue(key, out var v) && long.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => Values.TryGetValue(key, out var v) ? (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase)) : defaultValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => true;
        public string path => "Assets/Scenes/" + name + ".unity";
        public int rootCount => StandIn.Engine.AllGameObjects.Count;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in StandIn.Engine.AllGameObjects) if (go.transform.parent == null) l.Add(go);
            return l.ToArray();
        }
    }

    public partial class SceneManager
    {
        static Scene s_Active = new Scene { name = Engine.Setting("STANDIN_SCENE_NAME", "Main"), buildIndex = 0 };
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 1;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => s_Active;
        public static Scene GetSceneAt(int index) => s_Active;
        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex == 0 ? s_Active.name : "Scene" + sceneBuildIndex, sceneBuildIndex);
        public static void LoadScene(string sceneName) => Load(sceneName, sceneName == s_Active.name ? s_Active.buildIndex : 0);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { var op = new AsyncOperation(); Engine.Post(() => { LoadScene(sceneBuildIndex); op.MarkDone(); }); return op; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { var op = new AsyncOperation(); Engine.Post(() => { LoadScene(sceneName); op.MarkDone(); }); return op; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        static void Load(string name, int index)
        {
            var old = s_Active;
            Engine.Reset();
            s_Active = new Scene { name = name, buildIndex = index };
            Engine.SceneLoader?.Invoke();
            try { sceneUnloaded?.Invoke(old); sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single); activeSceneChanged?.Invoke(old, s_Active); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
