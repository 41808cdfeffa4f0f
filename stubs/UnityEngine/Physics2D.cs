// Stand-in for Unity's 2D physics, the least that lets the game run: bodies move by velocity with a little drag,
// surface effectors carry dynamic bodies along +x, and overlapping colliders with a trigger get OnTrigger*2D messages.
// No gravity, no solid contacts.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Kinematic.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private Vector2 m_Velocity;

        public RigidbodyType2D bodyType { get => m_BodyType; set { m_BodyType = value; if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero; } }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(1e-4f, value); }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>dv = F/m * fixedDeltaTime. Only dynamic bodies respond.</summary>
        public void AddForce(Vector2 force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            // Velocity changes at once here, while Unity applies the force in the next physics
            // step.
            m_Velocity += force / m_Mass * Time.fixedDeltaTime;
        }

        internal bool Moves => m_BodyType != RigidbodyType2D.Static && gameObject.activeInHierarchy;

        internal override void OnAttachedInternal() => Physics2DWorld.Bodies.Add(this);
        internal override void OnDetachedInternal() => Physics2DWorld.Bodies.Remove(this);
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);

        /// <summary>Axis-aligned box: centre = world position + offset * lossyScale, size = local size * |lossyScale| (rotation ignored).</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var p = transform.position;
                var size = LocalSize(new Vector2(Math.Abs(s.x), Math.Abs(s.y)));
                // Unity's bounds would enclose the rotated shape.
                return new Bounds(new Vector3(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y, p.z), new Vector3(size.x, size.y, 0));
            }
        }
        internal abstract Vector2 LocalSize(Vector2 absScale);

        internal bool Live => !m_Destroyed && m_Enabled && gameObject.activeInHierarchy;

        internal override void OnAttachedInternal() => Physics2DWorld.Colliders.Add(this);
        internal override void OnDetachedInternal() => Physics2DWorld.Colliders.Remove(this);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 LocalSize(Vector2 s) => new Vector2(m_Size.x * s.x, m_Size.y * s.y);
    }

    /// <summary>Carries dynamic bodies that overlap its object's collider along +x at speed units per second.</summary>
    public sealed class SurfaceEffector2D : Behaviour
    {
        [SerializeField] private float m_Speed;
        public float speed { get => m_Speed; set => m_Speed = value; }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Physics2DWorld
    {
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        internal static void Reset() => s_Contacts.Clear();

        internal static void Step(float dt)
        {
            // 1. bodies move by their velocity; dynamic ones lose a little of it
            foreach (var body in Bodies.ToArray())
            {
                if (body.m_Destroyed || !body.Moves) continue;
                var v = body.velocity;
                if (v != Vector2.zero)
                {
                    var t = body.transform;
                    t.position += new Vector3(v.x * dt, v.y * dt, 0);
                }
                if (body.bodyType != RigidbodyType2D.Dynamic) continue;
                // Unity's Rigidbody2D has no drag by default. Here, at dt 0.02, keep is 0.96, so a
                // speed of 5 becomes 4.8, and velocities whose squared length is under 1e-4 snap
                // to zero.
                var keep = Math.Max(0f, 1f - 2f * dt);
                v *= keep;
                body.velocity = v.sqrMagnitude < 1e-4f ? Vector2.zero : v;
            }

            var live = new List<Collider2D>();
            foreach (var c in Colliders) if (c.Live) live.Add(c);
            var bounds = new Bounds[live.Count];
            var owner = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++) { bounds[i] = live[i].bounds; owner[i] = live[i].attachedRigidbody; }

            // 2. surface effectors carry overlapping dynamic bodies along +x
            for (int i = 0; i < live.Count; i++)
            {
                var eff = live[i].GetComponent<SurfaceEffector2D>();
                if (eff == null || !eff.isActiveAndEnabled) continue;
                var moved = new HashSet<Rigidbody2D>();
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j) continue;
                    var body = owner[j];
                    if (body == null || body.bodyType != RigidbodyType2D.Dynamic || !body.Moves || moved.Contains(body)) continue;
                    if (body == owner[i] || !Overlap(bounds[i], bounds[j])) continue;
                    moved.Add(body);
                    // Unity's SurfaceEffector2D needs usedByEffector and pushes touching bodies
                    // with a force along the surface. Here, overlapping dynamic bodies just move
                    // speed * dt along world +x.
                    body.transform.position += new Vector3(eff.speed * dt, 0, 0);
                }
            }
            for (int i = 0; i < live.Count; i++) bounds[i] = live[i].bounds;

            // 3. trigger pairs: Enter on the first step of an overlap, Stay after, Exit when it ends
            var now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Count; i++)
            {
                if (!live[i].isTrigger) continue;
                var bi = owner[i];
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j || (live[j].isTrigger && j < i)) continue;
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    // Pairs with no Rigidbody2D on either collider still trigger here, while Unity
                    // requires one on at least one side.
                    if (bi != null && bi == owner[j]) continue;
                    now[Key(live[i], live[j])] = new KeyValuePair<Collider2D, Collider2D>(live[i], live[j]);
                }
            }
            var before = s_Contacts;
            s_Contacts = now;
            foreach (var kv in now)
                Send(kv.Value.Key, kv.Value.Value, before.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.Key, kv.Value.Value, "OnTriggerExit2D");
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        /// <summary>To the behaviours of the collider's object (and of its body's object, when that is another one).</summary>
        private static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (self.m_Destroyed || other.m_Destroyed || !self.gameObject.activeInHierarchy) return;
            Engine.SendMessage(self.gameObject, message, other, true);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
                Engine.SendMessage(body.gameObject, message, other, true);
        }
    }
}
