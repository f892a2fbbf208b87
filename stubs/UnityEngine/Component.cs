// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal long m_Seq;
        [NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started, m_DestroyCalled;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : m_Name; set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; } }
        public string tag { get => m_GameObject?.tag; set { if (m_GameObject != null) m_GameObject.tag = value; } }
        public bool CompareTag(string tag) => m_GameObject != null && m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        internal bool isActiveForCoroutines() => !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
        public void StopAllCoroutines() => Scheduler.StopAll(this);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
    }
}
