// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D shape on a GameObject. The stand-in detects no contacts or triggers; the shape is used by
    /// Physics2D.Linecast/Raycast and for bounds.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset = Vector2.zero;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The shape's centre in the object's local space.</summary>
        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>The Rigidbody2D on this object, or else on the nearest parent; null when there is none.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the shape (z: the transform's z, no depth).</summary>
        public Bounds bounds
        {
            get
            {
                Shape2D shape = WorldShape();
                float z = transform.position.z;
                if (shape.isCircle)
                    return new Bounds(new Vector3(shape.center.x, shape.center.y, z), new Vector3(shape.radius * 2f, shape.radius * 2f, 0f));
                if (shape.points == null || shape.points.Length == 0)
                    return new Bounds(new Vector3(shape.center.x, shape.center.y, z), Vector3.zero);
                Vector2 lo = shape.points[0];
                Vector2 hi = shape.points[0];
                foreach (Vector2 p in shape.points)
                {
                    lo = Vector2.Min(lo, p);
                    hi = Vector2.Max(hi, p);
                }
                Bounds result = new Bounds();
                result.SetMinMax(new Vector3(lo.x, lo.y, z), new Vector3(hi.x, hi.y, z));
                return result;
            }
        }

        /// <summary>The shape in world space. The base shape (no subclass) is the offset point.</summary>
        internal virtual Shape2D WorldShape()
        {
            return Shape2D.Polygon(new[] { WorldPoint(m_Offset) }, true, WorldPoint(m_Offset));
        }

        internal Vector2 WorldPoint(Vector2 local)
        {
            return transform.TransformPoint(new Vector3(local.x, local.y, 0f));
        }
    }

    /// <summary>A box of size at offset, turned and scaled with its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Shape2D WorldShape()
        {
            Vector2 c = offset;
            Vector2 h = m_Size * 0.5f;
            Vector2[] corners =
            {
                WorldPoint(new Vector2(c.x - h.x, c.y - h.y)),
                WorldPoint(new Vector2(c.x + h.x, c.y - h.y)),
                WorldPoint(new Vector2(c.x + h.x, c.y + h.y)),
                WorldPoint(new Vector2(c.x - h.x, c.y + h.y))
            };
            return Shape2D.Polygon(corners, true, WorldPoint(c));
        }
    }

    /// <summary>A circle of radius at offset; the radius scales with the larger of |scale x| and |scale y|.</summary>
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = Math.Max(0f, value); }
        }

        internal float WorldRadius()
        {
            Vector3 scale = transform.lossyScale;
            return m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        internal override Shape2D WorldShape()
        {
            return Shape2D.Circle(WorldPoint(offset), WorldRadius());
        }
    }

    /// <summary>An open line through points (local space, plus offset).</summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Shape2D WorldShape()
        {
            Vector2[] world = new Vector2[m_Points.Length];
            for (int i = 0; i < world.Length; i++)
                world[i] = WorldPoint(m_Points[i] + offset);
            return Shape2D.Polygon(world, false, WorldPoint(offset));
        }
    }

    /// <summary>
    /// A closed outline through points (local space, plus offset). The engine shapes it from the sprite when
    /// added; the stand-in starts with the unit square.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        internal override Shape2D WorldShape()
        {
            Vector2[] world = new Vector2[m_Points.Length];
            for (int i = 0; i < world.Length; i++)
                world[i] = WorldPoint(m_Points[i] + offset);
            return Shape2D.Polygon(world, true, WorldPoint(offset));
        }
    }

    /// <summary>A collider's shape in world space: a circle, or a closed outline / open line through points.</summary>
    internal struct Shape2D
    {
        internal bool isCircle;
        internal Vector2 center;
        internal float radius;
        internal Vector2[] points;
        internal bool closed;

        internal static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { isCircle = true, center = center, radius = radius };
        }

        internal static Shape2D Polygon(Vector2[] points, bool closed, Vector2 center)
        {
            return new Shape2D { points = points, closed = closed, center = center };
        }
    }
}
