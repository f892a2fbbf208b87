// Stand-in for the Unity engine (UnityEngine): the player loop, lifecycle, object registry and settings (StandIn.Engine, StandIn.Messages).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace StandIn
{
    public static partial class Engine
    {
        // ---- settings (environment variables, overridable in-process) ----
        public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static string Setting(string name, string defaultValue = null)
        {
            lock (Settings) if (Settings.TryGetValue(name, out var v)) return v;
            var e = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(e) ? defaultValue : e;
        }
        public static float SettingFloat(string name, float defaultValue)
            => float.TryParse(Setting(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static int SettingInt(string name, int defaultValue)
            => int.TryParse(Setting(name), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static string DataDir
        {
            get
            {
                var d = Setting("STANDIN_DATA_DIR", System.IO.Path.Combine(Environment.CurrentDirectory, ".gamedata"));
                d = System.IO.Path.GetFullPath(d);
                try { System.IO.Directory.CreateDirectory(d); } catch { }
                return d;
            }
        }
        public static float FrameSeconds { get { float fps = SettingFloat("STANDIN_FPS", 60f); return fps > 0 ? 1f / fps : 1f / 60f; } }

        // ---- records other stand-ins and tests read ----
        public static readonly List<string> Logs = new List<string>();
        public static int MaxLogs = 2000;
        public static readonly List<string> OpenedUrls = new List<string>();

        // ---- hooks ----
        public static event Action FixedStep;
        public static event Action AfterUpdate;
        public static event Action BeforeEndOfFrame;
        public static event Action ResetHandlers;

        // ---- registry ----
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>();
        static long s_Seq;
        internal static int s_SuppressWake;
        static int s_Building;
        static bool s_InStep;
        internal static long NextSeq() => ++s_Seq;

        internal static void Register(GameObject go) { go.m_Seq = NextSeq(); s_Objects.Add(go); }

        internal static GameObject[] LiveObjects()
        {
            var l = new List<GameObject>(s_Objects.Count);
            foreach (var go in s_Objects) if (!go.m_Destroyed && !go.IsPrefabPart) l.Add(go);
            return l.ToArray();
        }
        public static IReadOnlyList<GameObject> AllGameObjects => LiveObjects();

        // Keeps a prefab out of the scene: it never wakes or updates and Find does not see it; Instantiate makes live copies.
        public static GameObject MarkPrefab(GameObject go)
        {
            go.m_Prefab = true;
            RefreshHierarchy(go);
            return go;
        }

        // ---- scene building ----
        public static void BeginScene() { s_Building++; }
        public static void EndScene()
        {
            if (s_Building > 0) s_Building--;
            if (s_Building > 0) return;
            var all = new List<Component>();
            foreach (var go in LiveObjects()) foreach (var c in go.m_Components) all.Add(c);
            all.Sort((a, b) => a.m_Seq.CompareTo(b.m_Seq));
            foreach (var c in all) Refresh(c);
        }

        // ---- lifecycle ----
        internal static void Refresh(Component c)
        {
            if (s_SuppressWake > 0 || s_Building > 0) return;
            if (c == null || c.m_Destroyed || c.m_GameObject == null || c is Transform) return;
            var go = c.m_GameObject;
            bool active = go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Call(c, "Awake");
                if (c.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && (!(c is Behaviour b) || b.m_Enabled);
            if (want && !c.m_EnableCalled) { c.m_EnableCalled = true; Messages.Call(c, "OnEnable"); }
            else if (!want && c.m_EnableCalled) { c.m_EnableCalled = false; Messages.Call(c, "OnDisable"); }
            if (!go.activeInHierarchy && c is MonoBehaviour mb) Scheduler.StopAll(mb);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            if (root == null || s_SuppressWake > 0 || s_Building > 0) return;
            var gos = new List<GameObject>();
            Collect(root, gos);
            foreach (var go in gos)
                foreach (var c in go.m_Components.ToArray())
                    Refresh(c);
        }
        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, into);
        }

        // ---- destruction ----
        struct PendingDestroy { public Object obj; public double due; }
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new PendingDestroy { obj = obj, due = t > 0 ? Time.s_Time + t : -1 });
        }

        static void ProcessDestroys()
        {
            if (s_Destroys.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_Destroys.Count; i++)
                if (s_Destroys[i].due <= Time.s_Time) { due.Add(s_Destroys[i].obj); s_Destroys.RemoveAt(i); i--; }
            foreach (var o in due) if (!Object.IsNull(o)) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.m_Dying) return;
                var gos = new List<GameObject>();
                Collect(go, gos);
                foreach (var g in gos) g.m_Dying = true;
                foreach (var g in gos)
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
                        if (c.m_EnableCalled) { c.m_EnableCalled = false; Messages.Call(c, "OnDisable"); }
                    }
                foreach (var g in gos)
                    foreach (var c in g.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_DestroyCalled) { c.m_DestroyCalled = true; Messages.Call(c, "OnDestroy"); }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (var g in gos)
                {
                    foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); } }
                    g.m_Destroyed = true;
                    s_DontDestroy.Remove(g);
                }
                s_Objects.RemoveAll(g => g.m_Destroyed);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (comp.m_Dying) return;
                comp.m_Dying = true;
                if (comp is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
                if (comp.m_EnableCalled) { comp.m_EnableCalled = false; Messages.Call(comp, "OnDisable"); }
                if (comp.m_Awoken && !comp.m_DestroyCalled) { comp.m_DestroyCalled = true; Messages.Call(comp, "OnDestroy"); }
                comp.m_GameObject?.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                if (comp is MonoBehaviour mb2) { Scheduler.StopAll(mb2); Scheduler.CancelInvoke(mb2, null); }
                return;
            }
            if (obj is ScriptableObject so) { obj.m_Dying = true; Messages.Call(so, "OnDisable"); Messages.Call(so, "OnDestroy"); }
            obj.m_Destroyed = true;
        }

        // ---- main-thread queue ----
        static readonly ConcurrentQueue<Action> s_Queue = new ConcurrentQueue<Action>();
        static readonly SemaphoreSlim s_QueueSignal = new SemaphoreSlim(0);
        static int s_External;

        public static void Post(Action action)
        {
            if (action == null) return;
            s_Queue.Enqueue(action);
            s_QueueSignal.Release();
        }
        // Work outside the loop (a real HTTP request, a server) that will Post its answer: while any is pending,
        // each frame waits up to one frame of real time for it so simulated time does not run far ahead.
        public static void BeginExternal() => Interlocked.Increment(ref s_External);
        public static void EndExternal() { Interlocked.Decrement(ref s_External); s_QueueSignal.Release(); }
        public static int PendingExternal => Volatile.Read(ref s_External);

        static void DrainQueue()
        {
            if (Volatile.Read(ref s_External) > 0 && s_Queue.IsEmpty)
                s_QueueSignal.Wait(TimeSpan.FromSeconds(Math.Max(0.001, FrameSeconds)));
            int n = s_Queue.Count;
            for (int i = 0; i < n && s_Queue.TryDequeue(out var a); i++)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            while (s_QueueSignal.CurrentCount > 0 && s_QueueSignal.Wait(0)) { }
        }

        // ---- the frame loop ----
        static void Fire(Action ev)
        {
            if (ev == null) return;
            foreach (Action h in ev.GetInvocationList())
            {
                try { h(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static List<Component> Running()
        {
            var l = new List<Component>();
            foreach (var go in s_Objects)
            {
                if (go.m_Destroyed) continue;
                foreach (var c in go.m_Components) if (c.m_EnableCalled && !(c is Transform)) l.Add(c);
            }
            return l;
        }

        static void TryStart(Component c)
        {
            if (c.m_Started || !c.m_EnableCalled || c.m_Destroyed) return;
            c.m_Started = true;
            Messages.Call(c, "Start");
        }

        static void Pass(string message)
        {
            foreach (var c in Running())
            {
                if (!c.m_EnableCalled || c.m_Destroyed) continue;
                if (!c.m_Started) { TryStart(c); if (!c.m_EnableCalled || c.m_Destroyed) continue; }
                Messages.Call(c, message);
            }
        }

        public static void Step()
        {
            if (s_InStep) throw new InvalidOperationException("Engine.Step called from inside a frame");
            s_InStep = true;
            try
            {
                // Each frame advances time by a fixed 1/STANDIN_FPS seconds, or 1/60 when that
                // setting is unset or not positive, however long the frame really takes; Unity
                // instead sets deltaTime from measured wall-clock time.
                float dt = FrameSeconds;
                Time.s_FrameCount++;
                Time.s_UnscaledDeltaTime = dt;
                Time.s_UnscaledTime += dt;
                Time.s_DeltaTime = dt * Time.s_TimeScale;
                Time.s_Time += Time.s_DeltaTime;

                DrainQueue();
                foreach (var c in Running()) TryStart(c);

                if (Time.s_TimeScale > 0 && Time.s_FixedDeltaTime > 0)
                {
                    while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-7)
                    {
                        Time.s_FixedTime += Time.s_FixedDeltaTime;
                        Time.s_InFixed = true;
                        try
                        {
                            Pass("FixedUpdate");
                            Fire(FixedStep);
                        }
                        finally { Time.s_InFixed = false; }
                    }
                }

                InputState.BeginFrame();
                Pass("Update");
                Scheduler.RunUpdate();
                Fire(AfterUpdate);
                Pass("LateUpdate");
                Fire(BeforeEndOfFrame);
                Scheduler.RunEndOfFrame();
                ProcessDestroys();
                InputState.EndFrame();
            }
            finally { s_InStep = false; }
        }

        public static int Run(float seconds)
        {
            float dt = FrameSeconds;
            int frames = (int)Math.Floor(seconds / dt + 1e-4);
            for (int i = 0; i < frames; i++) Step();
            return frames;
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            double start = Time.s_UnscaledTime;
            while (true)
            {
                if (cond()) return true;
                if (Time.s_UnscaledTime - start >= maxSeconds - 1e-6) return false;
                Step();
            }
        }

        // ---- reset ("the app is started again") ----
        public static void Reset()
        {
            // Every object is only marked destroyed here, and no OnApplicationQuit, OnDisable or
            // OnDestroy is sent; Unity sends these messages when the application quits.
            foreach (var go in s_Objects.ToArray())
            {
                foreach (var c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) mb.m_Coroutines.Clear();
                }
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_DontDestroy.Clear();
            s_Destroys.Clear();
            Scheduler.Clear();
            while (s_Queue.TryDequeue(out _)) { }
            s_Building = 0;
            s_SuppressWake = 0;
            Fire(ResetHandlers);
            Time.ResetAll();
            PlayerPrefs.Reload();
            Random.Reseed();
            InputState.Reset();
            lock (Logs) Logs.Clear();
            OpenedUrls.Clear();
            Application.ResetState();
            RemoteSettings.ResetState();
        }
    }

    // Calls MonoBehaviour messages by name through reflection (private ones too, up the base classes).
    public static partial class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(type, out var byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
                if (byName.TryGetValue(name, out var ms)) return ms;
                var list = new List<MethodInfo>();
                var seen = new HashSet<string>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var sig = string.Join(",", Array.ConvertAll(m.GetParameters(), p => p.ParameterType.FullName));
                        if (seen.Add(sig)) list.Add(m);
                    }
                }
                ms = list.ToArray();
                byName[name] = ms;
                return ms;
            }
        }

        internal static MethodInfo Find(Type type, string name, int argCount) => Pick(Candidates(type, name), argCount, null);

        static MethodInfo Pick(MethodInfo[] ms, int argCount, object[] args)
        {
            if (ms.Length == 0) return null;
            MethodInfo noArgs = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) noArgs = m;
                if (ps.Length != argCount || argCount == 0) continue;
                bool ok = true;
                if (args != null)
                    for (int i = 0; i < ps.Length && ok; i++)
                        ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (ok) return m;
            }
            return noArgs;
        }

        internal static void Call(object target, string name) => Invoke(target, name, Array.Empty<object>());

        // Calls the message on one component (or any object); true when the method exists.
        public static bool Send(Component c, string name, params object[] args)
        {
            if (Object.IsNull(c)) return false;
            return Invoke(c, name, args ?? Array.Empty<object>());
        }

        // Calls the message on every enabled component of the object (skips inactive objects).
        public static bool Send(GameObject go, string name, params object[] args)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                if (c is Behaviour b && !b.m_Enabled) continue;
                any |= Invoke(c, name, args ?? Array.Empty<object>());
            }
            return any;
        }

        static bool Invoke(object target, string name, object[] args)
        {
            var m = Pick(Candidates(target.GetType(), name), args.Length, args);
            if (m == null) return false;
            object result;
            try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return true; }
            catch (Exception e) { Debug.LogException(e, target as Object); return true; }
            if (result is IEnumerator en && target is MonoBehaviour mb) mb.StartCoroutine(en);
            return true;
        }
    }
}

namespace StandIn
{
    public static partial class Engine
    {
        // The app goes to the background (true) or comes back (false): OnApplicationFocus and OnApplicationPause on every behaviour.
        public static void SetPaused(bool paused)
        {
            Application.RaiseFocus(!paused);
            foreach (var go in LiveObjects())
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed) { Messages.Send(c, "OnApplicationFocus", !paused); Messages.Send(c, "OnApplicationPause", paused); }
        }
    }
}
