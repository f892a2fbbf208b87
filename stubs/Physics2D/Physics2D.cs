// Stand-in for Unity's 2D physics (UnityEngine): the fixed-step simulation (bodies moved, overlaps found, solid pairs pushed apart, trigger and collision messages to both objects), OverlapCircle, Collision2D.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        // Points away from the other collider, toward the object the message is sent to.
        public Vector2 normal { get; internal set; }
    }

    public partial class Collision2D
    {
        // The other collider of the pair.
        public Collider2D collider { get; internal set; }
        /// <summary>
        /// Unlike Unity's Collision2D, which also gives gameObject, rigidbody, transform and
        /// relativeVelocity, this stub carries only the other collider and a single contact point.
        /// </summary>
        public ContactPoint2D[] contacts { get; internal set; }
    }

    // A collider in world space: a circle (radius) or a box (half extents hx, hy along the unit axes ax, ay).
    internal struct Shape2D
    {
        public Vector2 center, ax, ay;
        public float sx, sy, radius, hx, hy;
        public bool circle;

        public Vector2 Extents => circle ? new Vector2(radius, radius)
            : new Vector2(hx * Mathf.Abs(ax.x) + hy * Mathf.Abs(ay.x), hx * Mathf.Abs(ax.y) + hy * Mathf.Abs(ay.y));

        // How deep b reaches into a (negative: the gap between them), the normal from a toward b and a contact point.
        public static float Test(in Shape2D a, in Shape2D b, out Vector2 n, out Vector2 point)
        {
            if (a.circle && b.circle)
            {
                var d = b.center - a.center;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector2.up;
                point = a.center + n * a.radius;
                return a.radius + b.radius - dist;
            }
            if (!a.circle && b.circle) { float depth = Test(b, a, out n, out point); n = -n; return depth; }
            if (a.circle) return CircleBox(a, b, out n, out point);
            return BoxBox(a, b, out n, out point);
        }

        static float CircleBox(in Shape2D c, in Shape2D b, out Vector2 n, out Vector2 point)
        {
            var p = c.center - b.center;
            float lx = Vector2.Dot(p, b.ax), ly = Vector2.Dot(p, b.ay);
            float qx = Mathf.Clamp(lx, -b.hx, b.hx), qy = Mathf.Clamp(ly, -b.hy, b.hy);
            point = b.center + qx * b.ax + qy * b.ay;
            if (qx != lx || qy != ly)
            {
                var d = c.center - point;
                float dist = d.magnitude;
                n = -d / dist;
                return c.radius - dist;
            }
            // the center is inside the box: out through the nearest side
            float px = b.hx - Mathf.Abs(lx), py = b.hy - Mathf.Abs(ly);
            n = px < py ? -(lx < 0 ? -1f : 1f) * b.ax : -(ly < 0 ? -1f : 1f) * b.ay;
            return c.radius + Mathf.Min(px, py);
        }

        static float BoxBox(in Shape2D a, in Shape2D b, out Vector2 n, out Vector2 point)
        {
            var d = b.center - a.center;
            float best = float.MaxValue;
            n = Vector2.up;
            foreach (var u in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                float ra = a.hx * Mathf.Abs(Vector2.Dot(a.ax, u)) + a.hy * Mathf.Abs(Vector2.Dot(a.ay, u));
                float rb = b.hx * Mathf.Abs(Vector2.Dot(b.ax, u)) + b.hy * Mathf.Abs(Vector2.Dot(b.ay, u));
                float dist = Vector2.Dot(d, u), overlap = ra + rb - Mathf.Abs(dist);
                if (overlap < best) { best = overlap; n = dist < 0 ? -u : u; }
            }
            // Box pairs get the midpoint of the two centers as their contact point, unlike Unity,
            // which reports points on the touching edges.
            point = (a.center + b.center) * 0.5f;
            return best;
        }
    }

    public partial class Physics2D
    {
        // Solid shapes closer than this are in contact (Unity's default contact offset).
        const float ContactOffset = 0.01f;

        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static HashSet<long> s_Touching = new HashSet<long>(), s_Now = new HashSet<long>();
        static Item[] s_Items = new Item[64];
        static float[] s_Keys = new float[64];
        static int s_Count;
        static readonly List<(Item a, Item b, bool trigger, Vector2 n, Vector2 point)> s_Enters = new List<(Item, Item, bool, Vector2, Vector2)>();

        struct Item
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Shape2D shape;
            public Vector2 min, max;
            public bool Dynamic => body != null && !body.isKinematic;
        }

        static Physics2D()
        {
            Engine.FixedStep += Simulate;
            Engine.ResetHandlers += () => { s_Bodies.Clear(); s_Colliders.Clear(); s_Touching.Clear(); };
        }

        /// <summary>
        /// In this stub layerMask has no default and there are no depth bounds, unlike Unity's
        /// OverlapCircle, which defaults the mask to DefaultRaycastLayers and also takes minDepth
        /// and maxDepth.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var probe = new Shape2D { center = point, radius = radius, circle = true };
            foreach (var c in s_Colliders)
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var shape = c.WorldShape(out var body);
                if (body != null && !body.simulated) continue;
                if (Shape2D.Test(probe, shape, out _, out _) > 0) return c;
            }
            return null;
        }

        // One physics step, after the scripts' FixedUpdate.
        static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in s_Bodies) if (body.simulated) body.Integrate(dt);

            s_Count = 0;
            foreach (var c in s_Colliders)
            {
                var shape = c.WorldShape(out var body);
                if (body != null && !body.simulated) continue;
                var e = shape.Extents + new Vector2(ContactOffset, ContactOffset);
                if (s_Count == s_Items.Length) { System.Array.Resize(ref s_Items, s_Count * 2); System.Array.Resize(ref s_Keys, s_Count * 2); }
                s_Items[s_Count] = new Item { collider = c, body = body, shape = shape, min = shape.center - e, max = shape.center + e };
                s_Keys[s_Count++] = shape.center.x - e.x;
            }
            // broad phase: sweep along x
            System.Array.Sort(s_Keys, s_Items, 0, s_Count);
            s_Now.Clear();
            s_Enters.Clear();
            for (int i = 0; i < s_Count; i++)
            {
                ref var a = ref s_Items[i];
                for (int j = i + 1; j < s_Count && s_Keys[j] <= a.max.x; j++)
                {
                    ref var b = ref s_Items[j];
                    if (b.min.y > a.max.y || b.max.y < a.min.y || a.body == b.body) continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && !a.Dynamic && !b.Dynamic) continue;
                    float depth = Shape2D.Test(a.shape, b.shape, out var n, out var point);
                    if (depth <= (trigger ? 0f : -ContactOffset)) continue;
                    if (!trigger && depth > 0) Separate(a, b, n, depth);
                    int ia = a.collider.GetInstanceID(), ib = b.collider.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    s_Now.Add(key);
                    if (!s_Touching.Contains(key)) s_Enters.Add((a, b, trigger, n, point));
                }
            }
            (s_Touching, s_Now) = (s_Now, s_Touching);

            // Only Enter messages are sent, so pairs that stay in contact or come apart hear
            // nothing, unlike Unity, which also sends OnCollisionStay2D, OnCollisionExit2D,
            // OnTriggerStay2D and OnTriggerExit2D.
            foreach (var (a, b, trigger, n, point) in s_Enters.ToArray())
            {
                if (trigger)
                {
                    Deliver(a, "OnTriggerEnter2D", b.collider);
                    Deliver(b, "OnTriggerEnter2D", a.collider);
                }
                else
                {
                    Deliver(a, "OnCollisionEnter2D", new Collision2D { collider = b.collider, contacts = new[] { new ContactPoint2D { point = point, normal = -n } } });
                    Deliver(b, "OnCollisionEnter2D", new Collision2D { collider = a.collider, contacts = new[] { new ContactPoint2D { point = point, normal = n } } });
                }
            }
        }

        // Pushes the dynamic bodies of a solid pair apart (by inverse mass) and stops their motion into each other.
        static void Separate(in Item a, in Item b, Vector2 n, float depth)
        {
            // Bodies are only moved apart and lose their approaching speed, with no friction or
            // bounce, unlike Unity, where the default physics material adds friction.
            float wa = a.Dynamic ? 1f / Mathf.Max(a.body.mass, 1e-4f) : 0f, wb = b.Dynamic ? 1f / Mathf.Max(b.body.mass, 1e-4f) : 0f;
            if (a.Dynamic)
            {
                a.body.position -= n * (depth * wa / (wa + wb));
                float vn = Vector2.Dot(a.body.velocity, n);
                if (vn > 0) a.body.velocity -= n * vn;
            }
            if (b.Dynamic)
            {
                b.body.position += n * (depth * wb / (wa + wb));
                float vn = Vector2.Dot(b.body.velocity, n);
                if (vn < 0) b.body.velocity -= n * vn;
            }
        }

        // Unity sends the message to every script of the collider's object (disabled ones too), and to the body's object when that is another.
        static void Deliver(in Item self, string message, object arg)
        {
            var go = self.collider.gameObject;
            Send(go, message, arg);
            if (self.body != null && self.body.gameObject != go) Send(self.body.gameObject, message, arg);
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Messages.Send(mb, message, arg);
        }
    }
}
