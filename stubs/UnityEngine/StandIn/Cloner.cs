// Stand-in for Unity's Instantiate: copies a hierarchy and the serialized fields of its components, re-pointing inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) return CloneAsset(original);

            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            // The clone's root stays inactive until it is complete, so nothing sees a half-made clone.
            var root = CopyObject(srcRoot, map, pairs, true);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);

            var rt = root.transform;
            var src = srcRoot.transform;
            if (position.HasValue)
            {
                if (parent != null) Engine.Reparent(rt, parent, -1);
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    rt.m_LocalPosition = src.position; rt.m_LocalRotation = src.rotation; rt.m_LocalScale = src.lossyScale;
                    Engine.Reparent(rt, parent, -1);
                    rt.position = src.position; rt.rotation = src.rotation;
                    var ps = parent.lossyScale;
                    var ls = src.lossyScale;
                    rt.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ls.x / ps.x, ps.y == 0 ? 0 : ls.y / ps.y, ps.z == 0 ? 0 : ls.z / ps.z);
                }
                else Engine.Reparent(rt, parent, -1);
            }
            else
            {
                rt.m_LocalPosition = src.position;
                rt.m_LocalRotation = src.rotation;
            }
            root.name = srcRoot.name + "(Clone)";
            root.m_ActiveSelf = srcRoot.m_ActiveSelf;
            if (root.activeInHierarchy) Engine.ActivateHierarchy(root);
            return map[original];
        }

        private static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, bool isRoot)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.m_ActiveSelf = !isRoot && src.m_ActiveSelf;
            if (src.transform is RectTransform) dst.AddComponent<RectTransform>();
            map[src] = dst;
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform) continue;
                var copy = Engine.AttachComponent(dst, c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.m_Children.ToArray())
            {
                var dc = CopyObject(child.m_GameObject, map, pairs, false);
                Engine.Reparent(dc.transform, dst.transform, -1);
            }
            return dst;
        }

        private static Object CloneAsset(Object original)
        {
            var copy = original is ScriptableObject
                ? ScriptableObject.CreateInstance(original.GetType())
                : (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // ------------------------------------------------------------------ Unity's serialization rules

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                            list.Add(f);
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static bool IsSerializable(Type t)
        {
            lock (s_Serializable)
            {
                if (s_Serializable.TryGetValue(t, out var known)) return known;
                s_Serializable[t] = false; // guards recursive types while deciding
                bool ok;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) ok = true;
                else if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) ok = true;
                else if (t.IsArray) ok = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ok = IsElement(t.GetGenericArguments()[0]);
                else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) ok = false;
                else if (t.Namespace != null && t.Namespace.StartsWith("System")) ok = false;
                else ok = t.IsDefined(typeof(SerializableAttribute), false);
                return s_Serializable[t] = ok;
            }
        }

        private static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        /// <summary>A struct whose serialized fields are all primitives/enums/plain structs is copied by value.</summary>
        private static bool IsPlainValue(Type t)
        {
            if (!t.IsValueType) return false;
            lock (s_Plain)
            {
                if (s_Plain.TryGetValue(t, out var known)) return known;
                s_Plain[t] = false;
                var ok = true;
                foreach (var f in SerializedFields(t))
                    if (!(f.FieldType.IsPrimitive || f.FieldType.IsEnum || IsPlainValue(f.FieldType))) { ok = false; break; }
                return s_Plain[t] = ok;
            }
        }

        private static bool IsElement(Type e) =>
            !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(e);

        /// <summary>Copies the serialized fields of dst's type from src (src is a dst-typed object or a subclass).</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(dst.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        private static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null array,
            // List or [Serializable] class field a new empty instance.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || IsPlainValue(t)) return v;
            if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (v is UnityEventBase ev) return ev.CloneRemapped(map);
            if (depth >= MaxDepth) return null;
            if (v is Array arr)
            {
                var et = declared.IsArray ? declared.GetElementType() : t.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in list) nl.Add(CopyValue(item, et, map, depth + 1));
                return nl;
            }
            // [Serializable] class or struct: a new instance of the field's type, fields copied by the same rules.
            var target = !declared.IsAbstract && !declared.IsInterface && declared.IsAssignableFrom(t) ? declared : t;
            if (!target.IsValueType && target.IsAbstract) return null;
            object copyObj;
            try { copyObj = Activator.CreateInstance(target, true); }
            catch (MissingMethodException) { copyObj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(target); }
            CopyFields(v, copyObj, map, depth + 1);
            return copyObj;
        }
    }
}
