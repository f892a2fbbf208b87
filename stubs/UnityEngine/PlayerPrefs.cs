// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a file in the data folder (STANDIN_DATA_DIR).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        // value kinds: "i" int, "f" float, "s" string
        static readonly Dictionary<string, KeyValuePair<string, object>> s_Values = new Dictionary<string, KeyValuePair<string, object>>();
        /// <summary>
        /// Every Set and DeleteKey writes the whole file at once, unlike Unity, which keeps changes
        /// in memory until Save is called or the application quits.
        /// </summary>
        static bool s_Loaded;
        static readonly object s_Lock = new object();

        public static string FilePath => Path.Combine(Engine.DataDir, "playerprefs.json");

        static void EnsureLoaded() { if (!s_Loaded) Reload(); }

        internal static void Reload()
        {
            lock (s_Lock)
            {
                s_Values.Clear();
                s_Loaded = true;
                try
                {
                    if (!File.Exists(FilePath)) return;
                    using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        var kind = p.Value.GetProperty("t").GetString();
                        var v = p.Value.GetProperty("v");
                        object val = kind == "i" ? v.GetInt32() : kind == "f" ? (object)v.GetSingle() : v.GetString();
                        s_Values[p.Name] = new KeyValuePair<string, object>(kind, val);
                    }
                }
                catch (Exception e) { Console.Error.WriteLine("[playerprefs] cannot read " + FilePath + ": " + e.Message); }
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                using var ms = new MemoryStream();
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var kv in s_Values)
                    {
                        w.WriteStartObject(kv.Key);
                        w.WriteString("t", kv.Value.Key);
                        switch (kv.Value.Value)
                        {
                            case int i: w.WriteNumber("v", i); break;
                            case float f: w.WriteNumber("v", f); break;
                            default: w.WriteString("v", (string)kv.Value.Value); break;
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                var tmp = FilePath + ".tmp";
                File.WriteAllBytes(tmp, ms.ToArray());
                File.Move(tmp, FilePath, true);
            }
        }

        static void Set(string key, string kind, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock) { EnsureLoaded(); s_Values[key] = new KeyValuePair<string, object>(kind, value); }
            Save();
        }
        static bool TryGet(string key, out KeyValuePair<string, object> v)
        {
            lock (s_Lock) { EnsureLoaded(); return s_Values.TryGetValue(key ?? "", out v); }
        }

        public static void SetInt(string key, int value) => Set(key, "i", value);
        public static void SetFloat(string key, float value) => Set(key, "f", value);
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, out var v) && v.Value is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => TryGet(key, out var v) && v.Value is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, out var v) && v.Value is string s ? s : defaultValue;
        public static bool HasKey(string key) => TryGet(key, out _);
        public static void DeleteKey(string key) { lock (s_Lock) { EnsureLoaded(); s_Values.Remove(key ?? ""); } Save(); }
    }
}
