// Stand-in for Unity's 2D colliders (UnityEngine): Collider2D, CircleCollider2D and BoxCollider2D, and the world shapes Physics2D tests.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        void OnEnable() => Physics2D.s_Colliders.Add(this);
        void OnDisable() => Physics2D.s_Colliders.Remove(this);

        // The collider in world space (center, unit axes of its object's rotation, their scales) and the body it moves
        // with: the nearest Rigidbody2D on its object or above it. Walks up the hierarchy once.
        internal virtual Shape2D WorldShape(out Rigidbody2D body)
        {
            body = null;
            Vector3 p = offset, ax = Vector3.right, ay = Vector3.up;
            for (var t = transform; t != null; t = t.m_Parent)
            {
                p = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p);
                ax = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, ax);
                ay = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, ay);
                if (body == null) foreach (var c in t.m_GameObject.m_Components) if (c is Rigidbody2D rb) { body = rb; break; }
            }
            Vector2 x = ax, y = ay;
            return new Shape2D { center = p, ax = x.normalized, ay = y.normalized, sx = x.magnitude, sy = y.magnitude };
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Shape2D WorldShape(out Rigidbody2D body)
        {
            var s = base.WorldShape(out body);
            s.radius = radius * Mathf.Max(s.sx, s.sy);
            s.circle = true;
            return s;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Shape2D WorldShape(out Rigidbody2D body)
        {
            var s = base.WorldShape(out body);
            s.hx = size.x * 0.5f * s.sx;
            s.hy = size.y * 0.5f * s.sy;
            return s;
        }
    }
}
