// Stand-in for Unity's rendering side, which only holds values here: textures, sprites, materials, renderers,
// Camera, Canvas, CanvasGroup, Animator, ParticleSystem, TrailRenderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "WhiteTexture" };
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A blank placeholder image: size in world units = rect size / pixelsPerUnit.</summary>
    public sealed class Sprite : Object
    {
        private Sprite() { }
        public Texture2D texture { get; private set; }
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

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>pivot is normalized (0..1 of the rect).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit <= 0 ? 100f : pixelsPerUnit, pivot = Vector2.Scale(pivot, rect.size), name = texture?.name ?? "" };
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public Material material { get => m_Material; set => m_Material = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Material[] materials { get => m_Material == null ? new Material[0] : new[] { m_Material }; set => m_Material = value.Length > 0 ? value[0] : null; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        /// <summary>World-space box of what is drawn; a point at the object's position by default.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX, m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode;
        [SerializeField] private Vector2 m_Size;
        [SerializeField] private bool m_SizeSet;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
        public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
        public SpriteMaskInteraction maskInteraction { get => m_MaskInteraction; set => m_MaskInteraction = value; }
        /// <summary>The drawn size; the sprite's size until set.</summary>
        public Vector2 size
        {
            get => m_SizeSet ? m_Size : m_Sprite != null ? (Vector2)m_Sprite.bounds.size : Vector2.zero;
            set { m_Size = value; m_SizeSet = true; }
        }
        /// <summary>Centre = world position; size = size (or the sprite's) * |lossyScale|, z 0; no sprite and no size = zero.</summary>
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var sz = m_SizeSet || m_Sprite != null ? size : Vector2.zero;
                return new Bounds(transform.position, new Vector3(sz.x * Math.Abs(s.x), sz.y * Math.Abs(s.y), 0));
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;
        [SerializeField] private bool m_Emitting = true;
        public float time { get => m_Time; set => m_Time = value; }
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
        public int positionCount => 0;
        public void Clear() { }
    }

    public sealed class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Orthographic camera: maps world points to a Screen.width x Screen.height pixel screen and back.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.SolidColor;
        [SerializeField] private float m_Depth;
        [SerializeField] private int m_CullingMask = -1;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in StandIn.Engine.SnapshotObjects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (m_OrthographicSize * aspect) * (Screen.width / 2f) + Screen.width / 2f,
                               (p.y - c.y) / m_OrthographicSize * (Screen.height / 2f) + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / (Screen.width / 2f) * m_OrthographicSize * aspect + c.x,
                               (p.y - Screen.height / 2f) / (Screen.height / 2f) * m_OrthographicSize + c.y, p.z + c.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private string m_SortingLayerName = "Default";

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public float planeDistance { get => m_PlaneDistance; set => m_PlaneDistance = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public float scaleFactor => 1f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }

    /// <summary>Alpha and interactivity for a UI subtree; interactable/blocksRaycasts false stop presses.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }

        /// <summary>Whether the groups on go and its ancestors let presses and interaction through.</summary>
        internal static bool Allows(GameObject go, bool needRaycast)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var c in t.gameObject.m_Components)
                {
                    if (!(c is CanvasGroup g) || !g.isActiveAndEnabled) continue;
                    if (!g.m_Interactable || (needRaycast && !g.m_BlocksRaycasts)) return false;
                    stop |= g.m_IgnoreParentGroups;
                }
                if (stop) return true;
            }
            return true;
        }
    }

    /// <summary>No state machine: parameters are kept and read back.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private readonly List<string> m_Order = new List<string>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        private void SetParam(string name, object value)
        {
            if (!m_Parameters.ContainsKey(name)) m_Order.Add(name);
            m_Parameters[name] = value;
        }
        private T GetParam<T>(string name) => m_Parameters.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetInteger(string name, int value) => SetParam(name, value);
        public int GetInteger(string name) => GetParam<int>(name);
        public void SetFloat(string name, float value) => SetParam(name, value);
        public float GetFloat(string name) => GetParam<float>(name);
        public void SetBool(string name, bool value) => SetParam(name, value);
        public bool GetBool(string name) => GetParam<bool>(name) || m_Triggers.Contains(name);
        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        public bool IsTriggerSet(string name) => m_Triggers.Contains(name);
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void Rebind() { }
        public static int StringToHash(string name) => name.GetHashCode();

        /// <summary>Int, float and bool parameters in the order first set (triggers not listed).</summary>
        internal List<KeyValuePair<string, object>> Parameters()
        {
            var list = new List<KeyValuePair<string, object>>();
            foreach (var n in m_Order) list.Add(new KeyValuePair<string, object>(n, m_Parameters[n]));
            return list;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    /// <summary>No particles are simulated: Play starts a run that lasts main.duration seconds of game time unless main.loop.
    /// Systems play only when Play is called (no play-on-awake).</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        private bool m_Playing, m_Paused;
        private float m_PlayStart;

        public MainModule main => new MainModule(this);

        public bool isPlaying =>
            m_Playing && gameObject.activeInHierarchy && (m_Loop || Time.time - m_PlayStart < m_Duration / Math.Max(1e-4f, m_SimulationSpeed));
        public bool isEmitting => isPlaying;
        public bool isStopped => !isPlaying && !m_Paused;
        public bool isPaused => m_Paused;
        public float time => m_Playing ? Time.time - m_PlayStart : 0f;
        public int particleCount => 0;

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, ps => { ps.m_Playing = true; ps.m_Paused = false; ps.m_PlayStart = Time.time; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => ForEach(withChildren, ps => { ps.m_Playing = false; ps.m_Paused = false; });
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => ForEach(withChildren, ps => { if (ps.m_Playing) { ps.m_Paused = true; ps.m_Playing = false; } });
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }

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
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
            public int maxParticles { get => m_System.m_MaxParticles; set => m_System.m_MaxParticles = value; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Color m_ColorMin, m_ColorMax;
            [SerializeField] private Gradient m_GradientMax;

            public MinMaxGradient(Color color) { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; m_GradientMax = null; }
            public MinMaxGradient(Color min, Color max) { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; m_GradientMax = null; }
            public MinMaxGradient(Gradient gradient) { m_Mode = ParticleSystemGradientMode.Gradient; m_ColorMin = m_ColorMax = Color.white; m_GradientMax = gradient; }
            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set { m_ColorMax = value; m_ColorMin = value; } }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_GradientMax; set => m_GradientMax = value; }
            public Color Evaluate(float time) => m_Mode == ParticleSystemGradientMode.Gradient && m_GradientMax != null
                ? m_GradientMax.Evaluate(time) : Color.Lerp(m_ColorMin, m_ColorMax, time);
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_ConstantMin, m_ConstantMax;
            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; }
            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set { m_ConstantMax = value; m_ConstantMin = value; } }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
