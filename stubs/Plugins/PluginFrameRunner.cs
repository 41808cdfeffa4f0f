// Stand-in helper, not a stand-in for any vendor class: the hidden GameObject on which the SDK
// stand-ins (IronSource, Unity IAP) deliver their answers on later frames, as the real SDKs call
// back from their own objects. Created on first need and again after a scene load destroyed it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns
{
    internal sealed class PluginFrameRunner : MonoBehaviour
    {
        private sealed class Pending
        {
            public int DueFrame;
            public float DueTime;
            public Action Action;
        }

        private static PluginFrameRunner runner;
        private readonly List<Pending> pending = new List<Pending>();

        /// <summary>Runs the action on the frame that is <paramref name="frames"/> frames after this one (at least 1).</summary>
        public static void AfterFrames(int frames, Action action)
        {
            AfterFramesAndSeconds(frames, 0f, action);
        }

        /// <summary>Runs the action once at least that many frames and that much game time (Time.time) have passed.</summary>
        public static void AfterFramesAndSeconds(int frames, float seconds, Action action)
        {
            if (runner == null)
            {
                var go = new GameObject("[SDK stand-ins]");
                runner = go.AddComponent<PluginFrameRunner>();
            }
            runner.pending.Add(new Pending
            {
                DueFrame = Time.frameCount + Math.Max(1, frames),
                DueTime = Time.time + Math.Max(0f, seconds),
                Action = action
            });
        }

        private void Update()
        {
            // Entries added while these run are due on a later frame, so they are left for then.
            for (int i = 0; i < pending.Count;)
            {
                var entry = pending[i];
                if (Time.frameCount < entry.DueFrame || Time.time < entry.DueTime)
                {
                    i++;
                    continue;
                }
                pending.RemoveAt(i);
                try
                {
                    entry.Action();
                }
                catch (Exception e)
                {
                    // As in Unity, an exception in a callback is logged and the player goes on.
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
