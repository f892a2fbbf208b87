// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, tags, layers, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal bool m_Prefab;
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal long m_Seq;

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components != null && Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            if (components == null) return;
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            m_Name = name ?? "";
            m_Transform = rect ? new RectTransform() : new Transform();
            AttachComponent(m_Transform);
            Engine.Register(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                {
                    var g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_Prefab) return false;
                }
                return true;
            }
        }
        internal bool IsPrefabPart { get { for (var t = m_Transform; t != null; t = t.m_Parent) if (t.m_GameObject.m_Prefab) return true; return false; } }
        /// <summary>
        /// In this stub any non-empty string is stored as the tag, and null or empty becomes
        /// Untagged. Unity instead throws when the tag is not one defined in the project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// In this stub any int is stored as the layer. Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshHierarchy(this);
        }

        // ---- components ----
        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            c.m_Seq = Engine.NextSeq();
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) { m_Transform.ReplaceWith(new RectTransform()); return m_Transform; }
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)Cloner.CreateInstance(componentType);
            AttachComponent(c);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (c is T t) results.Add(t); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)FindInChildren(this, typeof(T), includeInactive);
        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) return c;
            foreach (var ch in go.m_Transform.m_Children)
            {
                var r = FindInChildren(ch.m_GameObject, type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }
        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (var c in go.m_Components) if (c is T t) results.Add(t);
            foreach (var ch in go.m_Transform.m_Children) CollectInChildren(ch.m_GameObject, includeInactive, results);
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            var args = value == null ? Array.Empty<object>() : new[] { value };
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) any |= Messages.Send(c, methodName, args);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                foreach (var go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy || go.m_Name != parts[0]) continue;
                    if (rooted && go.m_Transform.m_Parent != null) continue;
                    var t = go.m_Transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (var go in Engine.LiveObjects())
                if (go.m_Name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
