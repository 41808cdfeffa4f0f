// Stand-in for Unity's native player loop: object registry, life cycle, frame phases, coroutines, Invoke, messages, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Engine
    {
        /// <summary>Guards the object registry and component lists (FindObjectOfType may run on a worker thread).</summary>
        internal static readonly object Sync = new object();
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Transform> Roots = new List<Transform>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static bool s_BehavioursDirty;
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static string PendingScene;
        internal static bool InFrame;
        /// <summary>While a scene is being built, Awake/OnEnable wait until the whole scene exists.</summary>
        internal static int Defer;
        private static float s_FixedAccumulator;

        internal enum WaitKind { NextFrame, Seconds, Fixed, EndOfFrame, Custom, Routine }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Name; public float Due, Repeat; public int Frame; public bool Cancelled;
        }

        // ------------------------------------------------------------------ registry

        internal static void RegisterGameObject(GameObject go)
        {
            lock (Sync) { s_Objects.Add(go); Roots.Add(go.transform); }
        }

        internal static GameObject[] SnapshotObjects() { lock (Sync) return s_Objects.ToArray(); }

        internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Object>();
            lock (Sync)
            {
                foreach (var go in s_Objects)
                {
                    if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                    if (type.IsInstanceOfType(go)) result.Add(go);
                    foreach (var c in go.m_Components)
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
                    if (firstOnly && result.Count > 0) break;
                }
            }
            return result;
        }

        internal static Component AttachComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            lock (Sync) go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                var t = type;
                mb.m_Update = MakeAction(mb, Callback(t, "Update", 0));
                mb.m_FixedUpdate = MakeAction(mb, Callback(t, "FixedUpdate", 0));
                mb.m_LateUpdate = MakeAction(mb, Callback(t, "LateUpdate", 0));
                s_Behaviours.Add(mb);
            }
            c.OnAttachedInternal();
            return c;
        }

        private static Action MakeAction(MonoBehaviour mb, MethodInfo m) =>
            m == null || m.ReturnType != typeof(void) ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);

        /// <summary>Runs Awake/OnEnable on a component added to an active object.</summary>
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && Defer == 0 && mb.m_GameObject.activeInHierarchy)
            {
                Awake(mb);
                RefreshEnabled(mb);
            }
        }

        internal static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform
            {
                m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent, m_Children = old.m_Children
            };
            foreach (var child in rt.m_Children) child.m_Parent = rt;
            lock (Sync)
            {
                var siblings = Siblings(old);
                siblings[siblings.IndexOf(old)] = rt;
                go.m_Components[0] = rt;
            }
            old.m_Destroyed = true;
            return rt;
        }

        internal static List<Transform> Siblings(Transform t) => t.m_Parent != null ? t.m_Parent.m_Children : Roots;

        /// <summary>Moves t under newParent (null = root) at the end of its children; no life cycle, no world-position keeping.</summary>
        internal static void Reparent(Transform t, Transform newParent, int index)
        {
            lock (Sync)
            {
                Siblings(t).Remove(t);
                t.m_Parent = newParent;
                var list = Siblings(t);
                if (index < 0 || index > list.Count) list.Add(t); else list.Insert(index, t);
            }
        }

        // ------------------------------------------------------------------ life cycle

        /// <summary>The object and its descendants that are active in hierarchy, depth-first.</summary>
        internal static List<GameObject> CollectActive(GameObject go)
        {
            var list = new List<GameObject>();
            if (go.activeInHierarchy) Walk(go.transform, list, true);
            return list;
        }

        internal static void Walk(Transform t, List<GameObject> into, bool activeOnly)
        {
            if (activeOnly && !t.m_GameObject.m_ActiveSelf) return;
            into.Add(t.m_GameObject);
            foreach (var c in t.m_Children.ToArray()) Walk(c, into, activeOnly);
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            if (Defer > 0) return;
            RunActivation(CollectActive(go));
        }

        /// <summary>Awake for every behaviour not yet awoken, then OnEnable, like Unity's activation of a hierarchy.</summary>
        internal static void RunActivation(List<GameObject> objects)
        {
            foreach (var go in objects)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Awoken && !mb.m_Destroyed && go.activeInHierarchy) Awake(mb);
            foreach (var go in objects)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) RefreshEnabled(mb);
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Call(mb, Callback(mb.GetType(), "Awake", 0));
        }

        /// <summary>Calls OnEnable/OnDisable when the behaviour's enabled-and-active state changed.</summary>
        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            if (Defer > 0) return;
            var should = !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
            if (should == mb.m_IsOn) return;
            mb.m_IsOn = should;
            Call(mb, Callback(mb.GetType(), should ? "OnEnable" : "OnDisable", 0));
        }

        /// <summary>OnDisable for objects that just left the active hierarchy; their coroutines stop.</summary>
        internal static void DeactivateObjects(List<GameObject> objects)
        {
            foreach (var go in objects)
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (mb.m_IsOn)
                    {
                        mb.m_IsOn = false;
                        Call(mb, Callback(mb.GetType(), "OnDisable", 0));
                    }
                    StopCoroutines(mb, co => true);
                }
        }

        // ------------------------------------------------------------------ destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0, delay)));
        }

        private static void ProcessPendingDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = s_PendingDestroy.FindAll(p => Time.time >= p.Value);
            s_PendingDestroy.RemoveAll(p => Time.time >= p.Value || p.Key.m_Destroyed);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError($"Destroying the transform component of '{t.name}' is not permitted; destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                default: obj.m_Destroyed = true; break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Walk(go.transform, all, false);
            foreach (var g in all) g.m_Dying = true;
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_IsOn)
                    {
                        mb.m_IsOn = false;
                        Call(mb, Callback(mb.GetType(), "OnDisable", 0));
                    }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, Callback(mb.GetType(), "OnDestroy", 0));
            if (go.m_Destroyed) return;
            lock (Sync) Siblings(go.transform).Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) MarkDestroyed(c);
                lock (Sync) s_Objects.Remove(g);
                g.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.m_Dying = true;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_IsOn) { mb.m_IsOn = false; Call(mb, Callback(mb.GetType(), "OnDisable", 0)); }
                if (mb.m_Awoken) Call(mb, Callback(mb.GetType(), "OnDestroy", 0));
            }
            lock (Sync) c.m_GameObject.m_Components.Remove(c);
            MarkDestroyed(c);
        }

        private static void MarkDestroyed(Component c)
        {
            if (c.m_Destroyed) return;
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_BehavioursDirty = true;
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
            c.OnDetachedInternal();
        }

        private static MonoBehaviour[] SnapshotBehaviours()
        {
            if (s_BehavioursDirty) { s_Behaviours.RemoveAll(b => b.m_Destroyed); s_BehavioursDirty = false; }
            return s_Behaviours.ToArray();
        }

        // ------------------------------------------------------------------ scenes

        internal static void DestroyAll()
        {
            Transform[] roots;
            lock (Sync) roots = Roots.ToArray();
            foreach (var r in roots) DestroyNow(r.m_GameObject);
            s_PendingDestroy.RemoveAll(p => p.Key.m_Destroyed);
        }

        /// <summary>Destroys the loaded objects and builds the registered scene; Awake/OnEnable run once it is all built.</summary>
        internal static void LoadSceneNow(string sceneName, bool rethrow)
        {
            if (!Scenes.TryGetValue(sceneName, out var build))
            {
                var msg = $"Scene '{sceneName}' couldn't be loaded because it has not been registered (Player.RegisterScene).";
                if (rethrow) throw new ArgumentException(msg);
                Debug.LogError(msg);
                return;
            }
            DestroyAll();
            Defer++;
            try { build(); }
            catch (Exception e) { if (rethrow) throw; Debug.LogException(e); }
            finally
            {
                Defer--;
                if (Defer == 0)
                {
                    var list = new List<GameObject>();
                    Transform[] roots;
                    lock (Sync) roots = Roots.ToArray();
                    foreach (var r in roots) Walk(r, list, true);
                    RunActivation(list);
                }
            }
        }

        /// <summary>Everything back to an empty world (tests call this between tests).</summary>
        internal static void Reset()
        {
            // Teardown callbacks may create objects (a helper object, say): destroy those too.
            for (int i = 0; i < 5 && Roots.Count > 0; i++) DestroyAll();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            PendingScene = null;
            Defer = 0;
            s_FixedAccumulator = 0;
            Physics2DWorld.Reset();
            Time.Reset();
        }

        // ------------------------------------------------------------------ the frame

        internal static void Frame(float dt)
        {
            if (InFrame) throw new InvalidOperationException("Frame() called from inside a frame");
            InFrame = true;
            try
            {
                Time.BeginFrame(dt);
                s_FixedAccumulator += Time.deltaTime;
                var fdt = Time.fixedDeltaTime;
                // Fixed steps run before StartPhase, so a behaviour enabled since the last frame
                // skips FixedUpdate in this frame, while Unity calls Start before the first
                // FixedUpdate.
                while (fdt > 0 && s_FixedAccumulator >= fdt - 1e-5f)
                {
                    s_FixedAccumulator -= fdt;
                    FixedStep(fdt);
                }
                Player.ProcessInput();
                StartPhase();
                foreach (var mb in SnapshotBehaviours())
                    if (mb.m_Update != null && mb.m_Started && mb.m_IsOn && !mb.m_Destroyed) Run(mb.m_Update, mb);
                ResumeCoroutines(WaitKind.NextFrame);
                RunInvokes();
                foreach (var mb in SnapshotBehaviours())
                    if (mb.m_LateUpdate != null && mb.m_Started && mb.m_IsOn && !mb.m_Destroyed) Run(mb.m_LateUpdate, mb);
                ResumeCoroutines(WaitKind.EndOfFrame);
                ProcessPendingDestroys();
                s_Coroutines.RemoveAll(c => c.m_Done);
                s_Invokes.RemoveAll(i => i.Cancelled);
            }
            finally { InFrame = false; }
            if (PendingScene != null)
            {
                var n = PendingScene;
                PendingScene = null;
                LoadSceneNow(n, false);
            }
        }

        private static void FixedStep(float fdt)
        {
            Time.s_InFixed = true;
            Time.s_FixedTime += fdt;
            try
            {
                foreach (var mb in SnapshotBehaviours())
                    if (mb.m_FixedUpdate != null && mb.m_Started && mb.m_IsOn && !mb.m_Destroyed) Run(mb.m_FixedUpdate, mb);
                Physics2DWorld.Step(fdt);
                ResumeCoroutines(WaitKind.Fixed);
            }
            finally { Time.s_InFixed = false; }
        }

        private static void StartPhase()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var any = false;
                foreach (var mb in SnapshotBehaviours())
                {
                    if (mb.m_Started || !mb.m_IsOn || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    Call(mb, Callback(mb.GetType(), "Start", 0));
                }
                if (!any) break;
            }
        }

        internal static void SendApplicationPause(bool paused)
        {
            foreach (var mb in SnapshotBehaviours())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    Call(mb, Callback(mb.GetType(), "OnApplicationPause", 1), paused);
        }

        internal static void SendApplicationQuit()
        {
            foreach (var mb in SnapshotBehaviours())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    Call(mb, Callback(mb.GetType(), "OnApplicationQuit", 0));
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.m_StepFrame = Time.frameCount;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                co.m_WaitObject = null;
                switch (top.Current)
                {
                    case null: co.m_Wait = WaitKind.NextFrame; return;
                    case WaitForSeconds w: co.m_Wait = WaitKind.Seconds; co.m_Until = Time.time + w.m_Seconds; return;
                    case WaitForFixedUpdate _: co.m_Wait = WaitKind.Fixed; return;
                    case WaitForEndOfFrame _: co.m_Wait = WaitKind.EndOfFrame; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Wait = WaitKind.Routine; co.m_WaitObject = other; return;
                    case CustomYieldInstruction custom: co.m_Wait = WaitKind.Custom; co.m_WaitObject = custom; return;
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    default: co.m_Wait = WaitKind.NextFrame; return;
                }
            }
        }

        /// <summary>phase NextFrame = the pass after Update (null, WaitForSeconds, WaitUntil/While, a Coroutine); Fixed; EndOfFrame.</summary>
        private static void ResumeCoroutines(WaitKind phase)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                var owner = co.m_Owner;
                if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                bool resume;
                if (phase == WaitKind.Fixed || phase == WaitKind.EndOfFrame) resume = co.m_Wait == phase;
                else if (co.m_StepFrame >= Time.frameCount) resume = false;
                else
                {
                    switch (co.m_Wait)
                    {
                        case WaitKind.NextFrame: resume = true; break;
                        case WaitKind.Seconds: resume = Time.time >= co.m_Until; break;
                        case WaitKind.Routine: resume = ((Coroutine)co.m_WaitObject).m_Done; break;
                        case WaitKind.Custom:
                            try { resume = !((CustomYieldInstruction)co.m_WaitObject).keepWaiting; }
                            catch (Exception e) { Debug.LogException(e, owner); co.m_Done = true; continue; }
                            break;
                        default: resume = false; break;
                    }
                }
                if (resume) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner && !co.m_Done && match(co)) co.m_Done = true;
        }

        // ------------------------------------------------------------------ Invoke

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.time + delay, Repeat = repeat, Frame = Time.frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (var i in s_Invokes)
                if (i.Owner == (object)owner && (name == null || i.Name == name)) i.Cancelled = true;
        }

        private static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.Cancelled) continue;
                if (i.Owner.m_Destroyed) { i.Cancelled = true; continue; }
                if (i.Frame >= Time.frameCount || Time.time < i.Due) continue;
                if (i.Repeat > 0) i.Due += i.Repeat; else i.Cancelled = true;
                var m = FindMethod(i.Owner.GetType(), i.Name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.Owner.GetType().Name}.{i.Name} couldn't be called.");
                else Call(i.Owner, m);
            }
        }

        // ------------------------------------------------------------------ methods by name

        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most-derived method of that name (any access) with paramCount parameters (-1: 0 or 1), walking base classes.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name, paramCount), out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                                   && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo loose = null;
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var n = m.GetParameters().Length;
                        if (n == paramCount) { found = m; break; }
                        if (paramCount < 0 && n <= 1 && loose == null) loose = m;
                    }
                    found ??= loose;
                }
                s_Methods[(type, name, paramCount)] = found;
                return found;
            }
        }

        private static MethodInfo Callback(Type type, string name, int paramCount) => FindMethod(type, name, paramCount);

        private static void Run(Action a, Object context)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e, context); }
        }

        /// <summary>Invokes a callback, logging (not throwing) what it throws, like Unity.</summary>
        internal static void Call(object target, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb && m.Name == "Start") StartCoroutine(mb, e, "Start");
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
        }

        internal static void CallOnPlainObject(object target, string name) => Call(target, FindMethod(target.GetType(), name, 0));

        /// <summary>Calls name on every MonoBehaviour of go that has it (0 or 1 parameter); no receiver = nothing.</summary>
        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            if (go == null || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0) ?? FindMethod(mb.GetType(), name, -1);
                if (m == null) continue;
                var ps = m.GetParameters();
                Call(mb, m, ps.Length == 0 ? null : ConvertArg(arg, ps[0].ParameterType));
            }
        }

        private static object ConvertArg(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            if (arg is IConvertible && (type.IsPrimitive || type == typeof(decimal) || type == typeof(string)))
                return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            return arg;
        }
    }
}
