// Stand-in for the UnityMainThreadDispatcher plugin: a component placed in the scene; any thread
// may Enqueue a coroutine, and its Update starts each queued coroutine on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();
    // Read from worker threads, so it is a plain reference (set in Awake, cleared in OnDestroy)
    // rather than a test through the engine's null semantics.
    private static volatile UnityMainThreadDispatcher instance;

    public static UnityMainThreadDispatcher Instance()
    {
        var current = instance;
        if ((object)current == null)
        {
            throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. "
                + "Please ensure you have added it to your scene.");
        }
        return current;
    }

    public void Enqueue(IEnumerator action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
        }
    }

    private void Awake()
    {
        if ((object)instance == null || instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        if ((object)instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        var ready = new List<IEnumerator>();
        lock (queue)
        {
            while (queue.Count > 0)
            {
                ready.Add(queue.Dequeue());
            }
        }
        foreach (var routine in ready)
        {
            StartCoroutine(routine);
        }
    }
}
