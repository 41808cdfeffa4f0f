// Stand-in for Unity's UnityEngine.Object (identity, null semantics, Instantiate, Destroy, Find*) and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        private readonly int m_InstanceId = Interlocked.Increment(ref s_NextId);
        private string m_Name = "";
        internal bool m_Destroyed, m_Dying;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";

        public int GetInstanceID() => m_InstanceId;
        public override int GetHashCode() => m_InstanceId;
        /// <summary>Same object, or null compared with a destroyed one (collections never mix up two destroyed objects).</summary>
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && m_Destroyed);
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>A destroyed object compares equal to null, like Unity's.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        // ---- Destroy ----
        /// <summary>Destroys the object (a GameObject with its children, or one component) at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        // ---- Find (safe to call from worker threads) ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        /// <summary>
        /// Runs on any thread in this stub, unlike Unity, where Find calls throw when made off the
        /// main thread.
        /// </summary>
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            var all = Engine.FindObjects(type, includeInactive, true);
            return all.Count > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var all = Engine.FindObjects(typeof(T), includeInactive, false);
            var result = new T[all.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)all[i];
            return result;
        }
    }

    /// <summary>A data object that lives outside the scene.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.CallOnPlainObject(so, "Awake");
            Engine.CallOnPlainObject(so, "OnEnable");
            return so;
        }
    }
}
