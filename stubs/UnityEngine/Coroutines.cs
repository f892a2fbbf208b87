// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions, AsyncOperation and Invoke scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Custom, OtherCoroutine, Async }
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Wait m_Wait;
        internal double m_WakeTime;
        internal int m_YieldFrame;
        internal CustomYieldInstruction m_Custom;
        internal Coroutine m_Other;
        internal AsyncOperation m_Async;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        float m_Progress;
        Action<AsyncOperation> m_Completed;
        public AsyncOperation() { }
        /// <summary>
        /// Unity's isDone has no setter. Here a subclass may set it: true goes through MarkDone so
        /// completion is raised once, while false clears only the flag and leaves the progress at
        /// 1.
        /// </summary>
        public bool isDone { get => m_IsDone; protected set { if (value) MarkDone(); else m_IsDone = false; } }
        // Completion may be reported from any thread; the completed event is raised on the main loop.
        public void MarkDone()
        {
            lock (this)
            {
                // A repeated call stops here, and the posted action empties the handler list
                // before calling it, so each completed handler runs at most once. Unity has no
                // public MarkDone; its engine finishes the operation itself.
                if (m_IsDone) return;
                m_IsDone = true;
                m_Progress = 1f;
            }
            StandIn.Engine.Post(() => { var c = m_Completed; m_Completed = null; c?.Invoke(this); });
        }
        internal static AsyncOperation Done() { var a = new AsyncOperation(); a.m_IsDone = true; a.m_Progress = 1f; return a; }
    }
}

namespace StandIn
{
    internal static partial class Scheduler
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear()
        {
            foreach (var c in s_All) c.m_Done = true;
            s_All.Clear();
            s_Invokes.Clear();
        }

        internal static void LogInactive(MonoBehaviour mb)
            => Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb.m_GameObject != null ? mb.m_GameObject.name : "?") + "' is inactive!");

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.isActiveForCoroutines()) { LogInactive(owner); return null; }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            owner.m_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Wait = Coroutine.Wait.None;
            s_All.Remove(co);
            co.m_Owner?.m_Coroutines.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            co.m_Wait = Coroutine.Wait.None;
            co.m_Custom = null; co.m_Other = null; co.m_Async = null;
            while (true)
            {
                if (co.m_Done) return;
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.m_YieldFrame = Time.s_FrameCount;
                switch (y)
                {
                    case null:
                        co.m_Wait = Coroutine.Wait.NextFrame; return;
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.Seconds; co.m_WakeTime = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame; return;
                    case CustomYieldInstruction c:
                        bool keep;
                        try { keep = c.keepWaiting; }
                        catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); return; }
                        if (!keep) continue;
                        co.m_Wait = Coroutine.Wait.Custom; co.m_Custom = c; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Wait = Coroutine.Wait.OtherCoroutine; co.m_Other = other; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_Wait = Coroutine.Wait.Async; co.m_Async = op; return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested); continue;
                    default:
                        co.m_Wait = Coroutine.Wait.NextFrame; return;
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case Coroutine.Wait.NextFrame: return Time.s_FrameCount > co.m_YieldFrame;
                case Coroutine.Wait.Seconds: return Time.s_Time >= co.m_WakeTime - 1e-9 && Time.s_FrameCount > co.m_YieldFrame;
                case Coroutine.Wait.Custom:
                    try { return !co.m_Custom.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); return false; }
                case Coroutine.Wait.OtherCoroutine: return co.m_Other.m_Done;
                case Coroutine.Wait.Async: return co.m_Async.isDone;
                default: return false;
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.m_Done) return;
            if (co.m_Owner == null || co.m_Owner.m_Destroyed || !co.m_Owner.isActiveForCoroutines()) { Finish(co); return; }
            Advance(co);
        }

        static void RunKind(Coroutine.Wait kind, bool useReady)
        {
            if (s_All.Count == 0) return;
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (useReady) { if (co.m_Wait == Coroutine.Wait.EndOfFrame || co.m_Wait == Coroutine.Wait.None) continue; if (!Ready(co)) continue; }
                else if (co.m_Wait != kind) continue;
                Resume(co);
            }
        }

        internal static void RunEndOfFrame() => RunKind(Coroutine.Wait.EndOfFrame, false);
        internal static void RunUpdate()
        {
            RunKind(Coroutine.Wait.None, true);
            RunInvokes();
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co == null || co.m_Owner != owner) return;
            Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines.Count == 0) return;
            foreach (var co in owner.m_Coroutines.ToArray()) Finish(co);
        }

        // ---- Invoke ----
        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public float rate; public bool cancelled; }
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (owner.m_Destroyed) return;
            s_Invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.s_Time + Math.Max(0, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in s_Invokes) if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
            s_Invokes.RemoveAll(e => e.cancelled);
        }
        static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time < e.due - 1e-9) continue;
                if (e.rate > 0) e.due += e.rate; else e.cancelled = true;
                if (!Messages.Send(e.owner, e.name))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }
    }
}
