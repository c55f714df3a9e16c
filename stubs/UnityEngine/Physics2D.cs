// Stand-in for the Unity engine's 2D physics: circle and box colliders scaled by lossyScale,
// trigger enter/exit callbacks each frame between layers the host lets collide, and overlap queries
// with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center => transform.TransformPoint(offset);
        public Bounds bounds
        {
            get
            {
                Vector2 h = this is BoxCollider2D b ? Half(b) : Vector2.one * ((CircleCollider2D)this).WorldRadius;
                return new Bounds(Center, new Vector3(h.x * 2, h.y * 2, 0));
            }
        }
        internal virtual bool Overlaps(Vector2 c, float r) => false;
        internal virtual bool Overlaps(Collider2D o) => false;
        public bool OverlapPoint(Vector2 p) => Overlaps(p, 0f);
        /// <summary>
        /// Box extents are size times scale with no rotation, so boxes stay axis-aligned here.
        /// Unity turns a BoxCollider2D with its transform.
        /// </summary>
        internal Vector2 Half(BoxCollider2D b) { Vector3 s = b.transform.lossyScale; return new Vector2(Math.Abs(b.size.x * s.x) / 2, Math.Abs(b.size.y * s.y) / 2); }
        internal static bool CircleBox(Vector2 c, float r, Vector2 bc, Vector2 h)
        {
            float dx = Math.Max(Math.Abs(c.x - bc.x) - h.x, 0), dy = Math.Max(Math.Abs(c.y - bc.y) - h.y, 0);
            return dx * dx + dy * dy <= r * r;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Overlaps(Vector2 c, float r) => (c - Center).magnitude <= r + WorldRadius;
        internal override bool Overlaps(Collider2D o) => o is BoxCollider2D b ? CircleBox(Center, WorldRadius, b.Center, Half(b)) : o.Overlaps(Center, WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Overlaps(Vector2 c, float r) => CircleBox(c, r, Center, Half(this));
        internal override bool Overlaps(Collider2D o)
        {
            if (!(o is BoxCollider2D b)) return o.Overlaps(this);
            Vector2 h1 = Half(this), h2 = Half(b), d = Center - b.Center;
            return Math.Abs(d.x) <= h1.x + h2.x && Math.Abs(d.y) <= h1.y + h2.y;
        }
    }

    /// <summary>
    /// This acts as a box of the inherited default unit size. Unity tests a PolygonCollider2D
    /// against its points.
    /// </summary>
    public class PolygonCollider2D : BoxCollider2D { }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        /// <summary>
        /// This is kept apart from bodyType here. In Unity, setting isKinematic also switches
        /// bodyType between Kinematic and Dynamic.
        /// </summary>
        public bool isKinematic;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>
        /// This moves the body at once. Unity's MovePosition moves it during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) { position = p; }
        /// <summary>
        /// Unity divides torque by inertia, not mass, and by default spreads torque and force over
        /// a physics step. Here each one changes velocity at once, like an impulse.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque / mass; }
        public void AddForce(Vector2 force) { velocity += force / mass; }

        /// <summary>Sweeps this body's colliders along direction and reports the colliders met.</summary>
        public int Cast(Vector2 direction, ContactFilter2D filter, RaycastHit2D[] results, float distance)
        {
            var own = GetComponentsInChildren<Collider2D>();
            int n = 0;
            Vector2 dir = direction.normalized;
            var seen = new HashSet<Collider2D>();
            // There is no true shape cast. Ten evenly spaced positions are tested, a box counts as
            // a circle of its larger half-extent, and each hit reports the previous sample's
            // distance.
            const int steps = 10;
            for (int s = 1; s <= steps && n < results.Length; s++)
            {
                Vector2 shift = dir * (distance * s / steps);
                foreach (Collider2D mine in own)
                    foreach (Collider2D other in Physics2D.All())
                    {
                        if (own.Contains(other) || seen.Contains(other) || (!filter.useTriggers && other.isTrigger)) continue;
                        if (filter.useLayerMask && (filter.layerMask.value & (1 << other.gameObject.layer)) == 0) continue;
                        float r = mine is CircleCollider2D c ? c.WorldRadius : Math.Max(mine.Half((BoxCollider2D)mine).x, mine.Half((BoxCollider2D)mine).y);
                        if (!other.Overlaps(mine.Center + shift, r)) continue;
                        seen.Add(other);
                        results[n++] = new RaycastHit2D { collider = other, normal = -dir, distance = distance * (s - 1) / steps, point = mine.Center + shift };
                        if (n == results.Length) break;
                    }
            }
            return n;
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask m) { layerMask = m; useLayerMask = true; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal, point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static bool queriesHitTriggers = true;
        static HashSet<(Collider2D, Collider2D)> pairs = new HashSet<(Collider2D, Collider2D)>();
        static readonly bool[,] ignored = new bool[32, 32];
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = -5;

        internal static List<Collider2D> All() =>
            Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            All().Where(c => InMask(c, layerMask) && (queriesHitTriggers || !c.isTrigger) && c.Overlaps(point, radius)).ToArray();
        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircleAll(point, radius).FirstOrDefault();
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapCircleAll(point, 0f);
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) => OverlapCircleAll(point, 0f, layerMask);
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => OverlapPointAll(point, layerMask).FirstOrDefault();

        /// <summary>The layer collision matrix (a project setting): ignored layers send each other no trigger messages; queries keep to their masks.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

        internal static void Reset() { pairs.Clear(); Array.Clear(ignored); }

        /// <summary>Sends OnTriggerEnter2D/OnTriggerExit2D for pairs of a trigger and another collider, one with a Rigidbody2D, on layers not ignored, that start or stop overlapping.</summary>
        internal static void Step()
        {
            List<Collider2D> all = All();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Only enter and exit are found here. Unity also sends OnTriggerStay2D and,
                    // for solid colliders, OnCollisionEnter2D and its kin.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    if (!a.Overlaps(b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                }
            foreach (var p in pairs.Where(p => !now.Contains(p)).ToList())
            {
                Send(p.Item1, p.Item2, "OnTriggerExit2D");
                Send(p.Item2, p.Item1, "OnTriggerExit2D");
            }
            var old = pairs;
            pairs = now;
            foreach (var p in now.Where(p => !old.Contains(p)).ToList())
            {
                Send(p.Item1, p.Item2, "OnTriggerEnter2D");
                Send(p.Item2, p.Item1, "OnTriggerEnter2D");
            }
        }
        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                try { mb.Call(message, other, true); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
