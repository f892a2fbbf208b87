// Stand-in for UnityMainThreadDispatcher: actions queued from any thread run in its Update on the main loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> s_Queue = new Queue<Action>();
    static UnityMainThreadDispatcher s_Instance;

    static UnityMainThreadDispatcher() { StandIn.Engine.ResetHandlers += () => { lock (s_Queue) s_Queue.Clear(); }; }

    // The scene's dispatcher object, made on first use when the scene has none.
    public static UnityMainThreadDispatcher Instance()
    {
        if (s_Instance == null) s_Instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        return s_Instance;
    }

    public void Enqueue(Action action)
    {
        lock (s_Queue) s_Queue.Enqueue(action);
    }

    void Awake()
    {
        if (s_Instance == null) s_Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        while (true)
        {
            Action a;
            lock (s_Queue) { if (s_Queue.Count == 0) return; a = s_Queue.Dequeue(); }
            a();
        }
    }
}
