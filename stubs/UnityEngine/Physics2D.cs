// Stand-in for the Unity engine's 2D physics: bodies move by their velocity (no gravity), axis-aligned
// box and circle colliders report enter events and bounce, and rays find the first collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public enum RigidbodyConstraints2D { FreezePosition = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public bool simulated = true;
        public float mass = 1;
        public Vector2 centerOfMass;
        public RigidbodyConstraints2D constraints;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.rawRotation; set => transform.rawRotation = value; }
        /// <summary>
        /// Sets the position at once, whereas Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float angle) => rotation = angle;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass;
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            // Divides by mass, whereas Unity scales an angular impulse by the body's rotational
            // inertia.
            angularVelocity += torque / mass;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 Center => transform.position;
        internal virtual Vector2 HalfSize => Vector2.zero;
        internal virtual float Radius => 0;
        internal bool Contains(Vector2 p) => Radius > 0 ? (p - Center).magnitude <= Radius : Math.Abs(p.x - Center.x) <= HalfSize.x && Math.Abs(p.y - Center.y) <= HalfSize.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize => new Vector2(Math.Abs(size.x * transform.localScale.x) / 2, Math.Abs(size.y * transform.localScale.y) / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };
        /// <summary>
        /// Only "Default" is known here and gives 0, and any other name gives -1, while Unity looks
        /// the name up among the project's layers.
        /// </summary>
        public static int NameToLayer(string name) => name == "Default" ? 0 : -1;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Step(float dt)
        {
            foreach (var rb in EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                // Kinematic bodies stay still here, while Unity moves a kinematic Rigidbody2D by
                // its velocity too.
                if (!rb.simulated || rb.isKinematic) continue;
                if (rb.constraints != RigidbodyConstraints2D.FreezePosition) rb.position += rb.velocity * dt;
                rb.rotation += rb.angularVelocity * dt;
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.GetComponent<Rigidbody2D>(), rb = b.GetComponent<Rigidbody2D>();
                    if (a.gameObject == b.gameObject || !((ra && ra.simulated) || (rb && rb.simulated))) continue;
                    if (!Overlap(a, b, out var normal)) continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                        continue;
                    }
                    // Velocities are mirrored about the normal on first contact, whatever the mass
                    // or material, while Unity's solver resolves contacts with friction and
                    // bounciness and pushes the bodies apart.
                    if (ra && !ra.isKinematic && ra.simulated) ra.velocity = Vector3.Reflect(ra.velocity, normal);
                    if (rb && !rb.isKinematic && rb.simulated) rb.velocity = Vector3.Reflect(rb.velocity, normal);
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, contacts = new[] { new ContactPoint2D { normal = normal } } });
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, contacts = new[] { new ContactPoint2D { normal = -normal } } });
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Send(GameObject g, string message, object argument)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) EngineHost.Call(b, message, new[] { argument });
        }

        /// <summary>Whether the two overlap, with the normal pointing from b towards a.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = Vector2.zero;
            if (a.Radius > 0 && b.Radius > 0)
            {
                var d = a.Center - b.Center;
                normal = d.magnitude > 1e-5f ? d.normalized : new Vector2(0, 1);
                return d.magnitude < a.Radius + b.Radius;
            }
            if (a.Radius > 0 || b.Radius > 0)
            {
                bool circleIsA = a.Radius > 0;
                Collider2D circle = circleIsA ? a : b, box = circleIsA ? b : a;
                var c = circle.Center;
                var closest = new Vector2(Mathf.Clamp(c.x, box.Center.x - box.HalfSize.x, box.Center.x + box.HalfSize.x), Mathf.Clamp(c.y, box.Center.y - box.HalfSize.y, box.Center.y + box.HalfSize.y));
                var d = c - closest;
                if (d.magnitude >= circle.Radius) return false;
                normal = d.magnitude > 1e-5f ? d.normalized : BoxNormal(c, box.Center, box.HalfSize + new Vector2(circle.Radius, circle.Radius));
                if (!circleIsA) normal = -normal;
                return true;
            }
            var delta = a.Center - b.Center;
            var reach = a.HalfSize + b.HalfSize;
            if (Math.Abs(delta.x) >= reach.x || Math.Abs(delta.y) >= reach.y) return false;
            normal = BoxNormal(a.Center, b.Center, reach);
            return true;
        }

        static Vector2 BoxNormal(Vector2 point, Vector2 center, Vector2 reach)
        {
            var d = point - center;
            return reach.x - Math.Abs(d.x) < reach.y - Math.Abs(d.y) ? new Vector2(Math.Sign(d.x) == 0 ? 1 : Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y) == 0 ? 1 : Math.Sign(d.y));
        }

        /// <summary>
        /// Tests every layer, while Unity's short overload uses Physics2D.DefaultRaycastLayers,
        /// which leaves out the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, ~0);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            var dir = direction.normalized;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float t = c.Contains(origin) ? 0 : Enter(c, origin, dir);
                if (t <= distance && t < bestDistance)
                {
                    bestDistance = t;
                    best = new RaycastHit2D { collider = c, point = origin + dir * t };
                }
            }
            return best;
        }

        /// <summary>Distance along the ray to where it enters the collider, or infinity.</summary>
        static float Enter(Collider2D c, Vector2 o, Vector2 d)
        {
            if (d == Vector2.zero) return float.PositiveInfinity;
            if (c.Radius > 0)
            {
                var m = o - c.Center;
                float b = Vector2.Dot(m, d), q = Vector2.Dot(m, m) - c.Radius * c.Radius, disc = b * b - q;
                float t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
                return disc < 0 || t < 0 ? float.PositiveInfinity : t;
            }
            float near = 0, far = float.PositiveInfinity;
            float[] origin = { o.x, o.y }, dir = { d.x, d.y }, min = { c.Center.x - c.HalfSize.x, c.Center.y - c.HalfSize.y }, max = { c.Center.x + c.HalfSize.x, c.Center.y + c.HalfSize.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Math.Abs(dir[axis]) < 1e-7f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / dir[axis], t2 = (max[axis] - origin[axis]) / dir[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }
}
