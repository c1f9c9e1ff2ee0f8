// Stand-in of the Unity engine: 2D physics (bodies, colliders, contacts, queries) and the few 3D collider types
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    // Position and rotation are the transform's; moves, velocity, forces and torque are integrated each fixed step
    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] Vector2? move;
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque, spin;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); } }
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public void MovePosition(Vector2 position) { move = position; }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        /// <summary>
        /// No mass is kept, so an impulse adds its full size to velocity and a force adds force
        /// times the step. Unity does this only for a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += force; else this.force += force; }
        public void AddTorque(float torque) { this.torque += torque; }
        internal void Step(float dt)
        {
            // No gravity is added here, unlike Unity, where a dynamic Rigidbody2D with the default
            // gravity scale falls under Physics2D.gravity.
            if (!isKinematic) { velocity += force * dt; spin += torque * dt; }
            force = Vector2.zero;
            torque = 0f;
            if (move != null) position = move.Value;
            else if (velocity.sqrMagnitude > 0f) position += velocity * dt;
            move = null;
            if (spin != 0f) rotation += spin * dt;
        }
    }

    // World shapes follow the transform: position, scale and (for boxes) the rotation about z
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        public bool OverlapPoint(Vector2 point) { return (Closest(point) - point).sqrMagnitude < 1e-8f; }
        internal Vector2 center { get { return transform.position; } }
        internal Vector2 scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal abstract Vector2 Closest(Vector2 point);                                            // the point itself when inside
        internal abstract float Cast(Vector2 origin, Vector2 dir, float inflate, out Vector2 normal); // distance along dir, -1 on a miss
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float R { get { Vector2 s = scale; return radius * Math.Max(s.x, s.y); } }
        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(2f * R, 2f * R, 0f)); } }
        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 d = point - center;
            float r = R;
            return d.sqrMagnitude <= r * r ? point : center + d.normalized * r;
        }
        internal override float Cast(Vector2 origin, Vector2 dir, float inflate, out Vector2 normal)
        {
            normal = -dir;
            float r = R + inflate;
            Vector2 m = origin - center;
            float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - r * r, disc = b * b - c;
            if (c <= 0f) return 0f;
            if (b > 0f || disc < 0f) return -1f;
            float t = -b - (float)Math.Sqrt(disc);
            normal = (m + dir * t).normalized;
            return t;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 half { get { Vector2 s = scale; return new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f); } }
        internal Vector2 ax { get { Vector2 a = transform.rotation * Vector3.right; return a.sqrMagnitude < 1e-10f ? new Vector2(1f, 0f) : a.normalized; } }
        internal Vector2 ay { get { Vector2 a = ax; return new Vector2(-a.y, a.x); } }
        internal float Extent(Vector2 axis) { Vector2 h = half; return h.x * Math.Abs(Vector2.Dot(ax, axis)) + h.y * Math.Abs(Vector2.Dot(ay, axis)); }
        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(2f * Extent(new Vector2(1f, 0f)), 2f * Extent(new Vector2(0f, 1f)), 0f)); } }
        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 x = ax, y = ay, h = half, d = point - center;
            return center + x * Mathf.Clamp(Vector2.Dot(d, x), -h.x, h.x) + y * Mathf.Clamp(Vector2.Dot(d, y), -h.y, h.y);
        }
        internal override float Cast(Vector2 origin, Vector2 dir, float inflate, out Vector2 normal)
        {
            normal = -dir;
            Vector2[] axes = { ax, ay };
            float[] h = { half.x + inflate, half.y + inflate };
            if (Math.Abs(Vector2.Dot(origin - center, axes[0])) <= h[0] && Math.Abs(Vector2.Dot(origin - center, axes[1])) <= h[1]) return 0f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float o = Vector2.Dot(origin - center, axes[i]), d = Vector2.Dot(dir, axes[i]);
                if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > h[i]) return -1f; continue; }
                float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
                if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); normal = axes[i] * (d > 0f ? -1f : 1f); }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter > exit || enter < 0f ? -1f : enter;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static HashSet<long> contacts = new HashSet<long>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Cast(origin, 0f, direction, distance, layerMask).FirstOrDefault(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
        public static Collider2D OverlapPoint(Vector2 point) { return Live(~4).FirstOrDefault(c => c.OverlapPoint(point)); }
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, radius, direction, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        static List<Collider2D> Live(int layerMask)
        {
            return Engine.components.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }
        static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized, n;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live(layerMask))
            {
                float t = c.Cast(origin, d, radius, out n);
                if (t >= 0f && t <= distance) hits.Add(new RaycastHit2D { collider = c, centroid = origin + d * t, normal = n, point = origin + d * t - n * radius });
            }
            return hits.OrderBy(h => (h.centroid - origin).sqrMagnitude).ToList();
        }

        // One fixed step: bodies move, then pairs that start to overlap (one side with a non-kinematic body) get their enter message
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in Engine.components.OfType<Rigidbody2D>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList()) b.Step(dt);
            List<Collider2D> all = Live(~0);
            Rigidbody2D[] bodies = all.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToArray();
            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> entered = new List<Collider2D[]>();
            // Overlapping bodies are only reported and never pushed apart, unlike Unity, which
            // resolves contacts between non-trigger colliders.
            for (int i = 0; i < all.Count; i++)
            {
                if (bodies[i] == null || bodies[i].isKinematic) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    long key = Math.Min(a.id, b.id) * (long)int.MaxValue + Math.Max(a.id, b.id);
                    if (i == j || bodies[j] == bodies[i] || now.Contains(key) || !Overlap(a, b)) continue;
                    now.Add(key);
                    if (!contacts.Contains(key)) entered.Add(new[] { a, b });
                }
            }
            // Only enter messages are sent. Pairs that stay in contact or separate get no
            // OnCollisionStay2D, OnCollisionExit2D, OnTriggerStay2D or OnTriggerExit2D, which
            // Unity sends.
            contacts = now;
            foreach (Collider2D[] p in entered)
            {
                bool trigger = p[0].isTrigger || p[1].isTrigger;
                Send(p[0], trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)p[1] : Hit(p[0], p[1]));
                Send(p[1], trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)p[0] : Hit(p[1], p[0]));
            }
        }
        static void Send(Collider2D c, string message, object arg) { if (!c.destroyed && c.gameObject.activeInHierarchy) c.gameObject.SendMessage(message, arg); }
        static Collision2D Hit(Collider2D self, Collider2D other)
        {
            Vector2 p = other.Closest(self.center), n = self.center - p;
            if (n.sqrMagnitude < 1e-10f) n = self.center - other.center;
            // A collision carries one contact point: the other collider's nearest point to this
            // collider's center. Unity can report several contact points.
            return new Collision2D { collider = other, gameObject = other.gameObject, contacts = new[] { new ContactPoint2D { point = p, normal = n.normalized } } };
        }
        static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
            if (circle != null)
            {
                Collider2D other = circle == a ? b : a;
                float r = circle.R;
                return (other.Closest(circle.center) - circle.center).sqrMagnitude <= r * r;
            }
            BoxCollider2D x = (BoxCollider2D)a, y = (BoxCollider2D)b;
            foreach (Vector2 axis in new[] { x.ax, x.ay, y.ax, y.ay })
                if (Math.Abs(Vector2.Dot(y.center - x.center, axis)) > x.Extent(axis) + y.Extent(axis)) return false;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public sealed class SphereCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }
}
