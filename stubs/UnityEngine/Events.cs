// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent with persistent and runtime listeners)
// and the editor helper UnityEditor.Events.UnityEventTools that wires persistent listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners wired in the scene (a target object and a method, optionally a fixed argument); Instantiate copies them.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object Target;
            public Delegate Call;
            public bool HasArgument;
            public object Argument;
        }

        internal List<PersistentCall> m_Persistent = new List<PersistentCall>();
        internal List<Delegate> m_Runtime = new List<Delegate>();

        internal void AddPersistent(Delegate call, bool hasArgument, object argument)
        {
            if (!(call.Target is Object target))
                throw new ArgumentException("A persistent listener's target must be a UnityEngine.Object (a component or GameObject).");
            m_Persistent.Add(new PersistentCall { Target = target, Call = call, HasArgument = hasArgument, Argument = argument });
        }

        /// <summary>Persistent calls first (skipping destroyed targets), then runtime listeners.</summary>
        protected void InvokeAll(object[] args)
        {
            foreach (var p in m_Persistent.ToArray())
            {
                if (!p.Target) continue;
                var ps = p.Call.Method.GetParameters().Length;
                Dispatch(p.Call, p.HasArgument ? new[] { p.Argument } : ps == 0 ? Array.Empty<object>() : args);
            }
            foreach (var d in m_Runtime.ToArray())
            {
                if (d.Target is Object o && !o) continue;
                Dispatch(d, args);
            }
        }

        private static void Dispatch(Delegate d, object[] args)
        {
            switch (d)
            {
                case UnityAction a0: a0(); return;
                default:
                    try { d.DynamicInvoke(args); }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
            }
        }

        /// <summary>A copy for Instantiate: persistent calls with targets inside the copy re-pointed; runtime listeners dropped.</summary>
        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in m_Persistent)
            {
                var target = map.TryGetValue(p.Target, out var t) ? t : p.Target;
                var arg = p.Argument is Object ao && map.TryGetValue(ao, out var na) ? na : p.Argument;
                var call = ReferenceEquals(target, p.Target) ? p.Call : Delegate.CreateDelegate(p.Call.GetType(), target, p.Call.Method);
                copy.m_Persistent.Add(new PersistentCall { Target = target, Call = call, HasArgument = p.HasArgument, Argument = arg });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Runtime.Add(call);
        public void RemoveListener(UnityAction call) => m_Runtime.Remove(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_Runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>
    /// What the Unity editor does when a listener is wired in the Inspector: a persistent listener
    /// (call.Target must be a UnityEngine.Object), which Instantiate copies with its target re-pointed.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call, false, null);
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) => unityEvent.AddPersistent(call, true, argument);
    }
}
