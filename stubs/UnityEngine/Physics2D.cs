// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies with gravity and forces, axis-aligned colliders, contacts, triggers and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        [NonSerialized] internal Vector2 _force;

        public float gravityScale = 1f;

        public Vector2 velocity { get => _velocity; set => _velocity = value; }

        /// <summary>A body of unit mass: an impulse changes the velocity at once, a force over the next step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                _velocity += force;
            else
                _force += force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal abstract Vector2 LocalSize { get; }
        internal abstract Vector2 LocalCenter { get; }

        /// <summary>
        /// Rotation is ignored, so a rotated collider keeps the axis-aligned box of its unrotated
        /// size, unlike Unity, whose bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var center = transform.position + Vector3.Scale(scale, (Vector3)LocalCenter);
                var size = new Vector3(Math.Abs(LocalSize.x * scale.x), Math.Abs(LocalSize.y * scale.y), 0);
                return new Bounds(center, size);
            }
        }

        internal bool Active => !_destroyed && _enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 LocalSize => size;
        internal override Vector2 LocalCenter => offset;
    }

    /// <summary>A line collider; it collides as the box around its points.</summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override Vector2 LocalSize => Max() - Min();
        internal override Vector2 LocalCenter => offset + (Max() + Min()) / 2f;

        private Vector2 Min()
        {
            var m = points[0];
            foreach (var p in points) m = new Vector2(Math.Min(m.x, p.x), Math.Min(m.y, p.y));
            return m;
        }

        private Vector2 Max()
        {
            var m = points[0];
            foreach (var p in points) m = new Vector2(Math.Max(m.x, p.x), Math.Max(m.y, p.y));
            return m;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        private const float Skin = 0.001f;
        private const float ContactGap = 0.01f;
        private const float MaxStep = 0.02f;

        /// <summary>
        /// Fixed in this stub; in Unity Physics2D.gravity starts at this same value but can be set.
        /// </summary>
        private static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        private static HashSet<(Collider2D, Collider2D)> _triggers = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction / Math.Max(direction.magnitude, 1e-6f);
            foreach (var c in Colliders())
            {
                var b = c.bounds;
                if (Slab(origin.x, dir.x, b.min.x, b.max.x, out var inX, out var outX)
                    && Slab(origin.y, dir.y, b.min.y, b.max.y, out var inY, out var outY))
                {
                    float enter = Math.Max(Math.Max(inX, inY), 0), exit = Math.Min(outX, outY);
                    if (enter <= exit && enter <= distance)
                        hits.Add(new RaycastHit2D { collider = c, distance = enter });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static bool Slab(float o, float d, float min, float max, out float tIn, out float tOut)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                tIn = float.NegativeInfinity;
                tOut = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            tIn = Math.Min(a, b);
            tOut = Math.Max(a, b);
            return true;
        }

        private static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var o in Lifecycle.AllObjects())
            {
                if (o is Collider2D c && c.Active)
                    list.Add(c);
            }
            return list;
        }

        /// <summary>Moves every body in steps of at most MaxStep, then reports new triggers and contacts.</summary>
        internal static void Simulate(float dt)
        {
            int steps = (int)Math.Ceiling(dt / MaxStep);
            for (int i = 0; i < steps; i++)
                Step(dt / steps);
        }

        private static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = new List<Rigidbody2D>();
            foreach (var o in Lifecycle.AllObjects())
            {
                if (o is Rigidbody2D rb && rb.gameObject.activeInHierarchy)
                    bodies.Add(rb);
            }
            foreach (var body in bodies)
            {
                body.velocity += (Gravity * body.gravityScale + body._force) * dt;
                body._force = Vector2.zero;
                var own = colliders.FindAll(c => !c.isTrigger && ReferenceEquals(c.attachedRigidbody, body));
                var solids = colliders.FindAll(c => !c.isTrigger && !ReferenceEquals(c.attachedRigidbody, body));
                var v = body.velocity;
                float dx = Sweep(own, solids, 0, v.x * dt);
                body.transform.position += new Vector3(dx, 0, 0);
                float dy = Sweep(own, solids, 1, v.y * dt);
                body.transform.position += new Vector3(0, dy, 0);
                if (dx != v.x * dt) v.x = 0;
                if (dy != v.y * dt) v.y = 0;
                body.velocity = v;
            }
            Report(colliders);
        }

        /// <summary>Shortens a move along one axis so no own collider enters a solid it was not already inside.</summary>
        private static float Sweep(List<Collider2D> own, List<Collider2D> solids, int axis, float delta)
        {
            if (delta == 0)
                return 0;
            foreach (var c in own)
            {
                var a = c.bounds;
                foreach (var s in solids)
                {
                    var b = s.bounds;
                    int other = 1 - axis;
                    if (!(Get(a.min, other) < Get(b.max, other) - Skin && Get(a.max, other) > Get(b.min, other) + Skin))
                        continue;
                    if (delta > 0 && Get(a.max, axis) <= Get(b.min, axis) + Skin && Get(a.max, axis) + delta > Get(b.min, axis))
                        delta = Math.Max(0, Get(b.min, axis) - Get(a.max, axis));
                    else if (delta < 0 && Get(a.min, axis) >= Get(b.max, axis) - Skin && Get(a.min, axis) + delta < Get(b.max, axis))
                        delta = Math.Min(0, Get(b.max, axis) - Get(a.min, axis));
                }
            }
            return delta;
        }

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : v.y;

        private static bool Overlap(Bounds a, Bounds b, float grow) =>
            a.min.x < b.max.x + grow && a.max.x > b.min.x - grow && a.min.y < b.max.y + grow && a.max.y > b.min.y - grow;

        /// <summary>
        /// Only OnTriggerEnter2D, OnCollisionEnter2D and OnCollisionStay2D are sent, unlike Unity,
        /// which also sends OnTriggerStay2D, OnTriggerExit2D and OnCollisionExit2D.
        /// </summary>
        private static void Report(List<Collider2D> colliders)
        {
            var triggers = new HashSet<(Collider2D, Collider2D)>();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
            {
                var body = a.attachedRigidbody;
                if (body == null)
                    continue;
                foreach (var b in colliders)
                {
                    if (ReferenceEquals(a, b) || ReferenceEquals(b.attachedRigidbody, body))
                        continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() || b.attachedRigidbody == null ? (a, b) : (b, a);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a.bounds, b.bounds, -Skin))
                            triggers.Add(pair);
                    }
                    else if (Overlap(a.bounds, b.bounds, ContactGap))
                    {
                        contacts.Add(pair);
                    }
                }
            }
            var oldTriggers = _triggers;
            var oldContacts = _contacts;
            _triggers = triggers;
            _contacts = contacts;
            foreach (var (a, b) in triggers)
            {
                if (oldTriggers.Contains((a, b)) || !a.Active || !b.Active)
                    continue;
                Lifecycle.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                Lifecycle.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in contacts)
            {
                if (!a.Active || !b.Active)
                    continue;
                string message = oldContacts.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Lifecycle.SendToObject(a.gameObject, message, new Collision2D { collider = b });
                Lifecycle.SendToObject(b.gameObject, message, new Collision2D { collider = a });
            }
        }
    }
}
