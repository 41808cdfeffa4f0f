// Stand-in for Unity's UnityEngine.GameObject: activity, tag/layer, components, messages.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        private string m_Tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            SetName(name);
            var t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            Engine.RegisterGameObject(this);
            foreach (var c in components) AddComponent(c);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, and null becomes Untagged, unlike Unity, which throws when
        /// the tag is not defined in the project's settings.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = (Transform)m_Components[0]; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        /// <summary>
        /// A plain string comparison here, unlike Unity, which reports an error for a tag that is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        /// <summary>Activates or deactivates the object; runs Awake/OnEnable or OnDisable on what changes.</summary>
        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            var parent = transform.m_Parent;
            var parentActive = parent == null || parent.m_GameObject.activeInHierarchy;
            if (!parentActive) { m_ActiveSelf = value; return; }
            if (value)
            {
                m_ActiveSelf = true;
                Engine.ActivateHierarchy(this);
            }
            else
            {
                var changed = Engine.CollectActive(this);
                m_ActiveSelf = false;
                Engine.DeactivateObjects(changed);
            }
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new InvalidOperationException($"Cannot add a component to destroyed GameObject '{name}'");
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException($"AddComponent: '{componentType}' is not a concrete Component type");
            if (typeof(RectTransform).IsAssignableFrom(componentType))
                return transform as RectTransform ?? Engine.ReplaceWithRectTransform(this);
            if (componentType == typeof(Transform)) return transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = Engine.AttachComponent(this, componentType);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list, false);
            return list.ToArray();
        }
        private static void Collect<T>(Transform t, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
            foreach (var c in t.m_GameObject.m_Components)
                if (c is T x) { into.Add(x); if (firstOnly) return; }
            foreach (var child in t.m_Children.ToArray())
            {
                Collect(child, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // ---- messages ----
        /// <summary>Calls the method of that name (any access, 0 or 1 parameter) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);

        // ---- scene search ----
        /// <summary>Active objects with that tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag only gives an empty array here, unlike Unity, which throws; Unity
            // also does not promise creation order.
            var list = new List<GameObject>();
            foreach (var go in Engine.SnapshotObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
