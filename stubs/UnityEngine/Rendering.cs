// Stand-in for Unity's rendering side, which only holds values here: textures, sprites, materials, renderers,
// Camera, Canvas, CanvasGroup, Animator, ParticleSystem, TrailRenderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object { }

    /// <summary>A blank placeholder image: size in world units = rect size / pixelsPerUnit.</summary>
    public sealed class Sprite : Object
    {
        private Sprite() { }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>Pivot in pixels, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public Bounds bounds
        {
            get
            {
                var size = rect.size / pixelsPerUnit;
                var centre = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(centre, new Vector3(size.x, size.y, 0));
            }
        }

        /// <summary>pivot is normalized (0..1 of the rect).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit <= 0 ? 100f : pixelsPerUnit, pivot = Vector2.Scale(pivot, rect.size), name = texture?.name ?? "" };
    }

    public sealed class SpriteRenderer : Component
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size;
        [SerializeField] private bool m_SizeSet;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>The drawn size; the sprite's size until set.</summary>
        public Vector2 size
        {
            get => m_SizeSet ? m_Size : m_Sprite != null ? (Vector2)m_Sprite.bounds.size : Vector2.zero;
            set { m_Size = value; m_SizeSet = true; }
        }
        /// <summary>Centre = world position; size = size (or the sprite's) * |lossyScale|, z 0; no sprite and no size = zero.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var sz = m_SizeSet || m_Sprite != null ? size : Vector2.zero;
                return new Bounds(transform.position, new Vector3(sz.x * Math.Abs(s.x), sz.y * Math.Abs(s.y), 0));
            }
        }
    }

    public sealed class TrailRenderer : Component
    {
        [SerializeField] private bool m_Emitting = true;
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
        public void Clear() { }
    }

    /// <summary>Orthographic camera: holds its size.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
    }

    public sealed class Canvas : Behaviour { }

    /// <summary>Alpha and interactivity for a UI subtree; interactable false stops presses.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Whether the groups on go and its ancestors let presses and interaction through.</summary>
        internal static bool Allows(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var c in t.gameObject.m_Components)
                {
                    if (!(c is CanvasGroup g) || !g.isActiveAndEnabled) continue;
                    if (!g.m_Interactable) return false;
                }
            }
            return true;
        }
    }

    /// <summary>No state machine: parameters are kept and read back.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly List<string> m_Order = new List<string>();

        private void SetParam(string name, object value)
        {
            if (!m_Parameters.ContainsKey(name)) m_Order.Add(name);
            m_Parameters[name] = value;
        }

        public void SetInteger(string name, int value) => SetParam(name, value);
        public void SetFloat(string name, float value) => SetParam(name, value);
        public void SetBool(string name, bool value) => SetParam(name, value);
        public void SetTrigger(string name) { }

        /// <summary>Int, float and bool parameters in the order first set (triggers not listed).</summary>
        internal List<KeyValuePair<string, object>> Parameters()
        {
            var list = new List<KeyValuePair<string, object>>();
            foreach (var n in m_Order) list.Add(new KeyValuePair<string, object>(n, m_Parameters[n]));
            return list;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmitting }

    /// <summary>No particles are simulated: Play starts a run that lasts main.duration seconds of game time unless main.loop.
    /// Systems play only when Play is called (no play-on-awake).</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        private bool m_Playing;
        private float m_PlayStart;

        public MainModule main => new MainModule(this);

        public bool isPlaying =>
            m_Playing && gameObject.activeInHierarchy && (m_Loop || Time.time - m_PlayStart < m_Duration);

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, ps => { ps.m_Playing = true; ps.m_PlayStart = Time.time; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => ForEach(withChildren, ps => { ps.m_Playing = false; });

        private void ForEach(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren) { a(this); return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) a(ps);
        }

        /// <summary>A view of the system's settings: writes go straight to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_ColorMin, m_ColorMax;

            public MinMaxGradient(Color color) { m_ColorMin = m_ColorMax = color; }
            public Color color { get => m_ColorMax; set { m_ColorMax = value; m_ColorMin = value; } }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
