// Stand-in for the Unity engine (UnityEngine): 2D colliders (box, circle, polygon) and Rigidbody2D, with shapes and bounds only.
namespace UnityEngine
{
    /// <summary>
    /// A 2D shape in the object's local space (position, rotation and scale apply). A shape never set is fitted to
    /// the object's sprite at first use, as Unity fits a collider added to a sprite.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        bool shaped;
        Vector2 m_offset;

        public bool isTrigger { get; set; }
        public Vector2 offset { get { Shape(); return m_offset; } set { shaped = true; m_offset = value; } }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>World-space box around the shape (z: the object's).</summary>
        public Bounds bounds
        {
            get
            {
                var pts = Outline();
                var b = new Bounds(transform.TransformPoint(pts[0] + offset), Vector3.zero);
                foreach (var p in pts) b.Encapsulate(transform.TransformPoint(p + offset));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point) => Contains((Vector2)transform.InverseTransformPoint(point) - offset);

        // Local, relative to offset.
        internal abstract bool Contains(Vector2 p);
        internal abstract Vector2[] Outline();
        internal abstract void Fit(Bounds sprite);

        internal void Shape()
        {
            if (shaped) return;
            shaped = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null) { m_offset = sr.sprite.bounds.center; Fit(sr.sprite.bounds); }
        }
        internal void Shaped() => shaped = true;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 m_size = Vector2.one;
        public Vector2 size { get { Shape(); return m_size; } set { Shaped(); m_size = value; } }

        internal override bool Contains(Vector2 p) => Mathf.Abs(p.x) <= size.x / 2f && Mathf.Abs(p.y) <= size.y / 2f;
        internal override Vector2[] Outline() => new[] { size / 2f, -size / 2f, new Vector2(size.x, -size.y) / 2f, new Vector2(-size.x, size.y) / 2f };
        internal override void Fit(Bounds sprite) => m_size = sprite.size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        float m_radius = 0.5f;
        public float radius { get { Shape(); return m_radius; } set { Shaped(); m_radius = value; } }

        internal override bool Contains(Vector2 p) => p.magnitude <= radius;
        internal override Vector2[] Outline() => new[] { new Vector2(radius, radius), new Vector2(-radius, -radius), new Vector2(radius, -radius), new Vector2(-radius, radius) };
        internal override void Fit(Bounds sprite) => m_radius = Mathf.Max(sprite.extents.x, sprite.extents.y);
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[] m_points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get { Shape(); return m_points; } set { Shaped(); m_points = value; } }

        // Even-odd crossing test.
        internal override bool Contains(Vector2 p)
        {
            var v = points;
            bool inside = false;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
                if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x)
                    inside = !inside;
            return inside;
        }
        internal override Vector2[] Outline() => points;
        internal override void Fit(Bounds sprite)
        {
            Vector2 e = sprite.extents;
            m_points = new[] { new Vector2(-e.x, -e.y), new Vector2(e.x, -e.y), new Vector2(e.x, e.y), new Vector2(-e.x, e.y) };
        }
    }

    /// <summary>Moved by Physics2D each frame: gravity, velocity and spin; it collides with nothing.</summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        /// <summary>False: the body and its colliders take no part in physics (no motion, queries or triggers).</summary>
        public bool simulated { get; set; } = true;
    }
}
