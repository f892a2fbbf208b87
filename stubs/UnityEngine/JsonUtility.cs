// Stand-in for the Unity engine (UnityEngine): JsonUtility with Unity's field rules, on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var stack = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object); t = t.BaseType) stack.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in stack)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool engine = t.Assembly == Cloner.EngineAssembly;
                        if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (engine && typeof(Object).IsAssignableFrom(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!Cloner.CanCopy(f.FieldType, 0)) continue;
                        list.Add(f);
                    }
                return s_Fields[type] = list.ToArray();
            }
        }

        // ---- writing ----
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsEnum || t.IsArray || Cloner.IsListType(t)) return "{}";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (type == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            switch (v)
            {
                case bool b: w.WriteBooleanValue(b); return;
                case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNumberValue(0); return;
                case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNumberValue(0); return;
                case decimal m: w.WriteNumberValue(m); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case char ch: w.WriteNumberValue((int)ch); return;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
                    w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return;
            }
            if (type.IsArray || Cloner.IsListType(type))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && depth <= MaxDepth) foreach (var e in (IList)v) WriteValue(w, e, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (depth > MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); return; }
            if (v == null) v = New(type);
            WriteObject(w, v, depth);
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- reading ----
        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using var doc = Parse(json);
            var obj = New(type);
            if (doc.RootElement.ValueKind == JsonValueKind.Object) ReadObject(doc.RootElement, ref obj, 0);
            return obj;
        }
        static JsonDocument Parse(string json)
        {
            try { return JsonDocument.Parse(json, s_Options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static void ReadObject(JsonElement el, ref object obj, int depth)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (!el.TryGetProperty(f.Name, out var v))
                {
                    bool found = false;
                    foreach (Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false))
                        if (el.TryGetProperty(a.oldName, out v)) { found = true; break; }
                    if (!found) continue;
                }
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (TryRead(v, f.FieldType, f.GetValue(obj), depth + 1, out var val)) f.SetValue(obj, val);
            }
        }

        static bool TryRead(JsonElement v, Type type, object current, int depth, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(string))
                {
                    if (v.ValueKind == JsonValueKind.String) { result = v.GetString(); return true; }
                    if (v.ValueKind == JsonValueKind.Null) { result = null; return true; }
                    if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { result = v.GetRawText(); return true; }
                    return false;
                }
                if (type == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { result = v.GetBoolean(); return true; }
                    if (v.ValueKind == JsonValueKind.Number) { result = v.GetDouble() != 0; return true; }
                    return false;
                }
                if (type.IsEnum)
                {
                    if (v.ValueKind == JsonValueKind.Number) { result = Enum.ToObject(type, (long)v.GetDouble()); return true; }
                    if (v.ValueKind == JsonValueKind.String) { result = Enum.Parse(type, v.GetString(), true); return true; }
                    return false;
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    double d;
                    if (v.ValueKind == JsonValueKind.Number) d = v.GetDouble();
                    else if (v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var ds)) d = ds;
                    else return false;
                    if (type == typeof(long) && v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out var l)) { result = l; return true; }
                    if (type == typeof(ulong) && v.ValueKind == JsonValueKind.Number && v.TryGetUInt64(out var ul)) { result = ul; return true; }
                    if (type == typeof(float)) { result = (float)d; return true; }
                    if (type == typeof(double)) { result = d; return true; }
                    if (type == typeof(char)) { result = (char)(int)d; return true; }
                    result = Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
                    return true;
                }
                if (type.IsArray || Cloner.IsListType(type))
                {
                    if (v.ValueKind != JsonValueKind.Array) return false;
                    var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    foreach (var e in v.EnumerateArray())
                        items.Add(TryRead(e, et, null, depth + 1, out var ev) ? ev : (et.IsValueType ? Activator.CreateInstance(et) : null));
                    if (type.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        result = arr;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (var i in items) list.Add(i);
                        result = list;
                    }
                    return true;
                }
                if (v.ValueKind != JsonValueKind.Object || depth > MaxDepth) return false;
                var obj = current ?? New(type);
                ReadObject(v, ref obj, depth);
                result = obj;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }
    }
}
