// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): calls go by class and method name to small C# stand-in "Java" classes (StandIn.Android); they answer proxies on the main loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        internal object m_Java;
        internal AndroidJavaObject(object java) { m_Java = java; }
        public AndroidJavaObject(string className, params object[] args) { m_Java = Java.New(className, args); }

        public void Call(string methodName, params object[] args) => Java.Call(m_Java.GetType(), m_Java, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Java.Result<T>(Java.Call(m_Java.GetType(), m_Java, methodName, args));
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type m_Class;
        public AndroidJavaClass(string className) : base((object)null) { m_Class = Java.Class(className); }

        public T GetStatic<T>(string fieldName)
        {
            Java.Record(m_Class, fieldName, null);
            var f = m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static) ?? throw new MissingFieldException(m_Class.Name, fieldName);
            return Java.Result<T>(f.GetValue(null));
        }
    }

    public partial class AndroidJavaProxy
    {
        internal readonly string interfaceName;
        public AndroidJavaProxy(string javaInterface) { interfaceName = javaInterface; }

        // The Java side calls the C# method of the same name and argument count.
        internal void Invoke(string methodName, object[] args)
        {
            var m = Messages.Find(GetType(), methodName, args.Length);
            if (m == null) { Debug.LogError("No such proxy method: " + GetType().Name + "." + methodName + " (" + interfaceName + ")"); return; }
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}

namespace StandIn
{
    // The Java side: stand-in classes by Java class name, every call made into them, and the lines they show on the device.
    public static class Java
    {
        public static readonly List<string> Calls = new List<string>();
        public static readonly List<string> Printed = new List<string>();
        static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>
        {
            ["com.unity3d.player.UnityPlayer"] = typeof(Android.UnityPlayer),
            ["com.calralor.channelSDK.Android.ChannelControl"] = typeof(Android.ChannelControl),
            ["com.calralor.channelAds.ChannelAdsClient"] = typeof(Android.ChannelAdsClient),
        };

        static Java() { Engine.ResetHandlers += () => { Calls.Clear(); Printed.Clear(); }; }

        /// <summary>
        /// A Java class name outside this table of three throws TypeLoadException here, whereas
        /// Unity's bridge raises AndroidJavaException for a class it cannot find.
        /// </summary>
        internal static Type Class(string name) => s_Classes.TryGetValue(name, out var t) ? t : throw new TypeLoadException("java.lang.ClassNotFoundException: " + name);

        internal static object New(string className, object[] args)
        {
            var type = Class(className);
            args = Unwrap(args);
            Record(type, "<init>", args);
            return Activator.CreateInstance(type, args);
        }

        internal static object Call(Type type, object target, string name, object[] args)
        {
            args = Unwrap(args);
            Record(type, name, args);
            foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                var ps = m.GetParameters();
                if (m.Name != name || ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length; i++) fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) return m.Invoke(target, args);
            }
            throw new MissingMethodException("java.lang.NoSuchMethodError: " + type.Name + "." + name + " with " + args.Length + " argument(s)");
        }

        internal static T Result<T>(object r)
        {
            if (r == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r);
            if (typeof(T) == typeof(AndroidJavaObject[])) return (T)(object)Array.ConvertAll((object[])r, o => new AndroidJavaObject(o));
            return (T)r;
        }

        static object[] Unwrap(object[] args) => Array.ConvertAll(args ?? Array.Empty<object>(), a => a is AndroidJavaObject o ? o.m_Java : a);

        internal static void Record(Type type, string name, object[] args)
        {
            lock (Calls) Calls.Add(type.Name + "." + name + "(" + (args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a is AndroidJavaProxy p ? p.interfaceName : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)))) + ")");
        }

        // What the Java side shows on the device: a "[channel] ..." line.
        public static void Print(string line)
        {
            lock (Printed) Printed.Add(line);
            ConsoleHost.Out.WriteLine("[channel] " + line);
        }

        // Calls the listener back on the main loop, as Java callbacks reach Unity.
        public static void Answer(AndroidJavaProxy listener, string method, params object[] args) => Engine.Post(() => listener.Invoke(method, args));
    }
}
