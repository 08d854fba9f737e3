// Stand-in for Unity's 2D physics (UnityEngine), plain: axis-aligned boxes with no rotation and no
// friction, gravity, push-out from solid colliders, contact messages, raycasts and circle overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        [SerializeField] float m_GravityScale = 1, m_Mass = 1;
        [SerializeField] RigidbodyType2D m_BodyType;
        /// <summary>
        /// The constraints are stored but Physics2D.Step does not read them, so a frozen axis still
        /// moves under gravity and velocity, unlike Unity, where it holds still.
        /// </summary>
        [SerializeField] RigidbodyConstraints2D m_Constraints;
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) velocity = Vector2.zero; }
        }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }
        /// <summary>Changes the velocity at once, as one step of the force would.</summary>
        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        internal virtual Vector2 BoxSize => Vector2.one;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var center = transform.position + Vector3.Scale(offset, s);
                return new Bounds(new Vector3(center.x, center.y, transform.position.z),
                    new Vector3(Math.Abs(BoxSize.x * s.x), Math.Abs(BoxSize.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 BoxSize => m_Size;
    }

    /// <summary>Acts as a 1×1 box.</summary>
    public class PolygonCollider2D : Collider2D { }

    /// <summary>While enabled, holds its body in place.</summary>
    public class SpringJoint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 normal, point;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            contacts.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        static List<Collider2D> Colliders() => Engine.objects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b, float margin, out float px, out float py)
        {
            px = a.extents.x + b.extents.x - Math.Abs(a.center.x - b.center.x);
            py = a.extents.y + b.extents.y - Math.Abs(a.center.y - b.center.y);
            return px > -margin && py > -margin;
        }

        /// <summary>Gravity, movement and push-out of Dynamic bodies, then the contact messages.</summary>
        internal static void Step()
        {
            var colliders = Colliders();
            foreach (var body in Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody2D>()).ToList())
            {
                // Kinematic bodies are skipped as well, so their velocity does not move them in
                // this stub, unlike Unity, which moves a Kinematic body by its velocity.
                if (body == null || body.bodyType != RigidbodyType2D.Dynamic) continue;
                var joint = body.GetComponent<SpringJoint2D>();
                if (joint != null && joint.enabled) continue;
                body.velocity += gravity * body.gravityScale * Time.fixedDeltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
                var own = colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger).ToList();
                foreach (var mine in own)
                    foreach (var other in colliders)
                    {
                        // Each other collider acts as immovable: only this body is pushed out, and
                        // only its velocity into the contact is zeroed, with no bounce, unlike
                        // Unity, which separates two Dynamic bodies by their masses.
                        if (other.isTrigger || other.gameObject == body.gameObject || ignored[mine.gameObject.layer, other.gameObject.layer]) continue;
                        Bounds a = mine.bounds, b = other.bounds;
                        if (!Overlap(a, b, 0, out float px, out float py) || px <= 0 || py <= 0) continue;
                        var v = body.velocity;
                        if (px < py)
                        {
                            float sign = Mathf.Sign(a.center.x - b.center.x);
                            body.transform.position += new Vector3(sign * px, 0);
                            if (v.x * sign < 0) v.x = 0;
                        }
                        else
                        {
                            float sign = Mathf.Sign(a.center.y - b.center.y);
                            body.transform.position += new Vector3(0, sign * py);
                            if (v.y * sign < 0) v.y = 0;
                        }
                        body.velocity = v;
                    }
            }

            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    var ra = a.GetComponent<Rigidbody2D>();
                    var rb = b.GetComponent<Rigidbody2D>();
                    if (ra == null && rb == null || !Overlap(a.bounds, b.bounds, 0.01f, out _, out _)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra?.bodyType != RigidbodyType2D.Dynamic && rb?.bodyType != RigidbodyType2D.Dynamic) continue;
                    var key = contacts.ContainsKey((b, a)) ? (b, a) : (a, b);
                    now[key] = trigger;
                }
            var before = contacts;
            contacts = now;
            foreach (var pair in now)
            {
                bool had = before.TryGetValue(pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                if (before.ContainsKey(pair.Key) && !had) Message(pair.Key, wasTrigger, "Exit");
                Message(pair.Key, pair.Value, had ? "Stay" : "Enter");
            }
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key)) Message(pair.Key, pair.Value, "Exit");
        }

        static void Message((Collider2D a, Collider2D b) pair, bool trigger, string phase)
        {
            if (trigger)
            {
                if (pair.a.gameObject.activeInHierarchy) Engine.SendTo(pair.a.gameObject, "OnTrigger" + phase + "2D", pair.b);
                if (pair.b.gameObject.activeInHierarchy) Engine.SendTo(pair.b.gameObject, "OnTrigger" + phase + "2D", pair.a);
                return;
            }
            if (pair.a.gameObject.activeInHierarchy) Engine.SendTo(pair.a.gameObject, "OnCollision" + phase + "2D", Collision(pair.a, pair.b));
            if (pair.b.gameObject.activeInHierarchy) Engine.SendTo(pair.b.gameObject, "OnCollision" + phase + "2D", Collision(pair.b, pair.a));
        }

        /// <summary>The contact as the receiver sees it: the normal points from the other toward it.</summary>
        static Collision2D Collision(Collider2D receiver, Collider2D other)
        {
            Bounds r = receiver.bounds, o = other.bounds;
            Overlap(r, o, 0, out float px, out float py);
            var normal = py <= px ? new Vector2(0, Mathf.Sign(r.center.y - o.center.y)) : new Vector2(Mathf.Sign(r.center.x - o.center.x), 0);
            var point = new Vector2((Math.Max(r.min.x, o.min.x) + Math.Min(r.max.x, o.max.x)) / 2,
                (Math.Max(r.min.y, o.min.y) + Math.Min(r.max.y, o.max.y)) / 2);
            return new Collision2D
            {
                collider = other,
                contacts = new[] { new ContactPoint2D { normal = normal, point = point } }
            };
        }

        /// <summary>The nearest collider in the mask, triggers included; a ray that starts inside a box hits it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in Colliders())
            {
                // The default mask of -1 also takes in layer 2, which Unity's default for Raycast,
                // Physics2D.DefaultRaycastLayers, leaves out.
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                var b = c.bounds;
                float near = 0, far = distance;
                var normal = -dir;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(d) < 1e-7f) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d)); }
                    far = Math.Min(far, t2);
                    hit = near <= far;
                }
                if (hit && near < best.distance)
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + dir * near, normal = normal };
            }
            return best.collider == null ? default : best;
        }

        /// <summary>The colliders whose box lies within radius of point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0
                && Vector2.Distance(c.bounds.ClosestPoint(point), point) <= radius).ToArray();
    }
}
