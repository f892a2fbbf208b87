// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners plus editor-wired persistent calls), invoked over a snapshot.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A call wired in the editor: a method by name on an object (a clone's call points at the clone's object).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public int argumentKind; // 0 none or the event's own arguments, 1 object, 2 string, 3 float, 4 int, 5 bool

        internal void Invoke(object[] eventArgs)
        {
            if (Object.IsNull(target) || string.IsNullOrEmpty(methodName)) return;
            object[] args = argumentKind switch
            {
                1 => new object[] { objectArgument },
                2 => new object[] { stringArgument },
                3 => new object[] { floatArgument },
                4 => new object[] { intArgument },
                5 => new object[] { boolArgument },
                _ => eventArgs,
            };
            // A method without parameters takes an event with arguments too (the inspector's "void" listeners).
            if (Call(args) || argumentKind == 0 && args.Length > 0 && Call(Array.Empty<object>())) return;
            Debug.LogError("UnityEvent: no method " + methodName + " with " + args.Length + " argument(s) on " + target);
        }

        bool Call(object[] args)
        {
            foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
                return true;
            }
            return false;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call) { int i = m_Calls.LastIndexOf(call); if (i >= 0) m_Calls.RemoveAt(i); }
        public void RemoveAllListeners() => m_Calls.Clear();

        // What the editor's inspector does when a method is wired to the event.
        public PersistentCall AddPersistentListener(Object target, string methodName)
        {
            var c = new PersistentCall { target = target, methodName = methodName };
            m_PersistentCalls.Add(c);
            return c;
        }

        // Calls the persistent calls, then a snapshot of the runtime listeners taken before any of them runs.
        protected void InvokeAll(params object[] args)
        {
            var calls = m_Calls.ToArray();
            foreach (var p in m_PersistentCalls.ToArray()) p.Invoke(args);
            foreach (var d in calls)
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
