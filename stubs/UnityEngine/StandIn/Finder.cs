// Stand-in for Unity's UI raycasting and event bubbling (stand-in-only helper): finds objects by name or path suffix, decides what is pressable, lists the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    internal static class Finder
    {
        internal struct Segment { public string Name; public int Index; }

        /// <summary>"A/B#2/C": names from the outermost ancestor to the object; "#k" = k-th same-named sibling (1-based).</summary>
        internal static Segment[] Parse(string query)
        {
            var parts = query.Trim().Split('/');
            var segs = new Segment[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                var p = parts[i];
                var hash = p.LastIndexOf('#');
                if (hash > 0 && int.TryParse(p.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var k) && k > 0)
                    segs[i] = new Segment { Name = p.Substring(0, hash), Index = k };
                else segs[i] = new Segment { Name = p, Index = 0 };
            }
            return segs;
        }

        internal static bool Matches(GameObject go, Segment[] segs)
        {
            var t = go.transform;
            for (int i = segs.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.gameObject.name != segs[i].Name) return false;
                if (segs[i].Index > 0 && SameNameIndex(t) != segs[i].Index) return false;
            }
            return true;
        }

        /// <summary>1-based position among siblings of the same name.</summary>
        private static int SameNameIndex(Transform t)
        {
            var n = 0;
            foreach (var s in Engine.Siblings(t))
            {
                if (s.gameObject.name == t.gameObject.name) n++;
                if (s == (object)t) return n;
            }
            return 0;
        }

        private static int SameNameCount(Transform t)
        {
            var n = 0;
            foreach (var s in Engine.Siblings(t)) if (s.gameObject.name == t.gameObject.name) n++;
            return n;
        }

        /// <summary>Every active object, depth-first over the roots in creation order (later = drawn on top).</summary>
        internal static List<GameObject> ActiveInOrder()
        {
            var list = new List<GameObject>();
            Transform[] roots;
            lock (Engine.Sync) roots = Engine.Roots.ToArray();
            foreach (var r in roots) Engine.Walk(r, list, true);
            return list;
        }

        /// <summary>The topmost (last in depth-first order) active match, or null.</summary>
        internal static GameObject Find(string query)
        {
            if (string.IsNullOrWhiteSpace(query)) return null;
            var segs = Parse(query);
            GameObject found = null;
            foreach (var go in ActiveInOrder()) if (Matches(go, segs)) found = go;
            return found;
        }

        // ------------------------------------------------------------------ pressing

        private static bool IsHandler(Component c) =>
            (c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler) && !(c is Behaviour b && !b.isActiveAndEnabled);

        /// <summary>The object itself or its nearest ancestor with a handler of type T (Unity's event bubbling).</summary>
        internal static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components)
                    if (c is T && !(c is Behaviour b && !b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        internal static GameObject AnyHandler(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components)
                    if (IsHandler(c)) return t.gameObject;
            return null;
        }

        /// <summary>Active, reached by a handler or Button, interactable, and not blocked by a CanvasGroup.</summary>
        internal static bool IsPressable(GameObject go)
        {
            // Nothing here casts a ray, so a graphic drawn over this object, or a Graphic with
            // raycastTarget turned off, does not stop it from counting as pressable. Unity's
            // GraphicRaycaster is different: it delivers a press only to the topmost raycast
            // target under the pointer.
            if (go == null || !go.activeInHierarchy) return false;
            var handler = AnyHandler(go);
            if (handler == null) return false;
            foreach (var obj in new[] { go, handler })
                foreach (var c in obj.m_Components)
                    if (c is Selectable s && s.isActiveAndEnabled && !s.interactable) return false;
            return CanvasGroup.Allows(go);
        }

        /// <summary>Calls the handler method on every component of the first object (go or above) that has one.</summary>
        internal static void Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            var target = HandlerOf<T>(go);
            if (target == null) return;
            foreach (var c in target.m_Components.ToArray())
            {
                if (!(c is T h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                try { call(h, data); }
                catch (Exception e) { Debug.LogException(e, c); }
            }
        }

        // ------------------------------------------------------------------ the screen

        /// <summary>The shortest path suffix that resolves to exactly this object among active ones ("#k" added where siblings share a name).</summary>
        internal static string NameOf(GameObject go, Dictionary<string, List<GameObject>> activeByName)
        {
            var chain = new List<Transform>();
            for (var t = go.transform; t != null; t = t.parent) chain.Add(t);
            string last = null;
            for (int d = 1; d <= chain.Count; d++)
            {
                foreach (var hashed in new[] { false, true })
                {
                    var segs = new Segment[d];
                    var anyHash = false;
                    for (int i = 0; i < d; i++)
                    {
                        var t = chain[d - 1 - i];
                        var idx = hashed && SameNameCount(t) > 1 ? SameNameIndex(t) : 0;
                        anyHash |= idx > 0;
                        segs[i] = new Segment { Name = t.gameObject.name, Index = idx };
                    }
                    if (hashed && !anyHash) continue;
                    last = Join(segs);
                    if (Unique(segs, activeByName) == go) return last;
                }
            }
            return last ?? go.name;
        }

        private static GameObject Unique(Segment[] segs, Dictionary<string, List<GameObject>> activeByName)
        {
            if (!activeByName.TryGetValue(segs[segs.Length - 1].Name, out var candidates)) return null;
            GameObject hit = null;
            foreach (var c in candidates)
            {
                if (!Matches(c, segs)) continue;
                if (hit != null) return null;
                hit = c;
            }
            return hit;
        }

        private static string Join(Segment[] segs)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < segs.Length; i++)
            {
                if (i > 0) sb.Append('/');
                sb.Append(segs[i].Name);
                if (segs[i].Index > 0) sb.Append('#').Append(segs[i].Index);
            }
            return sb.ToString();
        }

        internal static List<string> Screen()
        {
            var lines = new List<string>();
            var active = ActiveInOrder();
            var byName = new Dictionary<string, List<GameObject>>();
            foreach (var go in active)
            {
                if (!byName.TryGetValue(go.name, out var l)) byName[go.name] = l = new List<GameObject>();
                l.Add(go);
            }
            var inv = CultureInfo.InvariantCulture;
            foreach (var go in active)
            {
                string name = null;
                string N() => name ??= NameOf(go, byName);
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    switch (c)
                    {
                        case TMP_Text t when !string.IsNullOrEmpty(t.text): lines.Add($"{N()}: {OneLine(t.text)}"); break;
                        case Button _: lines.Add($"{N()} [{(IsPressable(go) ? "on" : "off")}]"); break;
                        case Toggle t: lines.Add($"{N()} <{(t.isOn ? "on" : "off")}>"); break;
                        case Dropdown d: lines.Add($"{N()} <{d.value}>"); break;
                        case InputField f: lines.Add($"{N()} <\"{f.text}\">"); break;
                        case Image i when i.type == Image.Type.Filled: lines.Add($"{N()} (fill {i.fillAmount.ToString("0.00", inv)})"); break;
                        case Animator a:
                            var ps = a.Parameters();
                            if (ps.Count == 0) break;
                            var parts = new List<string>();
                            foreach (var p in ps)
                                parts.Add($"{p.Key}={(p.Value is bool bv ? (bv ? "true" : "false") : p.Value is float fv ? fv.ToString("0.###", inv) : Convert.ToString(p.Value, inv))}");
                            lines.Add($"{N()} {{{string.Join(", ", parts)}}}");
                            break;
                    }
                }
            }
            return lines;
        }

        private static string OneLine(string s) => s.Replace("\r", "").Replace("\n", "\\n");
    }
}
