// Stand-in for the Unity engine (UnityEngine): the base Object (identity, null-equality of destroyed objects, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_Dying;
        [NonSerialized] internal string m_Name = "";

        public Object() { m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextId); }

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_InstanceID;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            if (other == null) return m_Destroyed;
            return false;
        }

        internal static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Engine.s_DontDestroy.Add(go.transform.root.gameObject);
        }

        // ---- instantiation ----
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true, false, default, default, parentGiven: true);

        static Object Clone(Object original, Transform parent, bool keepLocal, bool setPose, Vector3 pos, Quaternion rot, bool parentGiven = false, bool worldStays = false)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (parentGiven && IsNull(parent)) parent = null;
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // an asset (ScriptableObject, Material, Texture...): a field copy
                var map0 = new Dictionary<Object, Object>();
                var copy = Cloner.CreateInstance(original.GetType());
                map0[original] = copy;
                Cloner.CopyFields(original, copy, map0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.s_SuppressWake++;
            try
            {
                clone = Cloner.CloneStructure(srcGo, null, map);
                foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
                    if (kv.Key is Component sc) Cloner.CopyFields(sc, kv.Value, map);
                clone.name = srcGo.name + "(Clone)";
                var t = clone.transform;
                if (keepLocal)
                {
                    t.SetParentInternal(parent, false);
                }
                else
                {
                    // root starts at the original's world pose
                    t.localPosition = srcGo.transform.position;
                    t.localRotation = srcGo.transform.rotation;
                    t.localScale = srcGo.transform.lossyScale;
                    if (parent != null) t.SetParentInternal(parent, true);
                    if (setPose) { t.position = pos; t.rotation = rot; t.localScale = srcGo.transform.localScale; }
                }
            }
            finally { Engine.s_SuppressWake--; }
            Engine.RefreshHierarchy(clone);
            if (original is GameObject) return clone;
            return map.TryGetValue(original, out var c) ? c : null;
        }
    }

    // Copies a hierarchy and the fields of its components the way Unity's serializer does.
    internal static partial class Cloner
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const int MaxDepth = 10;

        internal static Object CreateInstance(Type t)
        {
            try { return (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return (Object)RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static GameObject CloneStructure(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Tag = src.m_Tag;
            go.m_Layer = src.m_Layer;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParentInternal(parent, false);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)CreateInstance(c.GetType());
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.m_Children.ToArray())
                CloneStructure(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool engine = t.Assembly == EngineAssembly;
                        if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!CanCopy(f.FieldType, 0)) continue;
                        list.Add(f);
                    }
                }
                fs = list.ToArray();
                s_Fields[type] = fs;
                return fs;
            }
        }

        internal static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool CanCopy(Type t, int depth)
        {
            if (depth > MaxDepth) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return !t.IsGenericType || t.Assembly == EngineAssembly;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanCopy(t.GetElementType(), depth + 1);
            if (IsListType(t)) return CanCopy(t.GetGenericArguments()[0], depth + 1);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t)) return true;
            return false;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        /// <summary>
        /// The declared parameter is ignored, and a [Serializable] object is rebuilt from its
        /// runtime type, so a field typed as a base class keeps its derived instance in the clone.
        /// Unity's serializer, without [SerializeReference], writes such a field by its declared
        /// type, so Unity's clone holds a base-class instance.
        /// </summary>
        internal static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null here. Unity's serializer does not keep null in a field of a
            // plain [Serializable] class, so after Unity's Instantiate that field holds a new
            // default instance.
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            // Any struct is returned as a whole boxed copy, including fields Unity would not
            // serialize. Unity copies only the serialized fields of a custom struct, and only when
            // that struct is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType) return v;
            if (depth > MaxDepth) return null;
            if (v is Array arr)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (IsListType(t))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
