// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// 2D physics settings, queries and the fixed-step body integration. Plain: no contacts are solved and no
    /// trigger or collision messages are detected (the host and tests deliver those with SendMessage).
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        const float Tolerance = 1e-5f;
        static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);

        static Vector2 gravityNow = DefaultGravity;
        static bool hitTriggers = true;
        /// <summary>
        /// Unity exposes this as the settable Physics2D.queriesStartInColliders; this stub gives it
        /// no setter, so a query that begins inside or on a collider always reports that collider,
        /// with its hit point at the query's start.
        /// </summary>
        static bool startInColliders = true;
        static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        static readonly uint[] ignoredLayers = new uint[32];

        public static Vector2 gravity
        {
            get { return gravityNow; }
            set { gravityNow = value; }
        }

        /// <summary>Whether queries hit trigger colliders (default true).</summary>
        public static bool queriesHitTriggers
        {
            get { return hitTriggers; }
            set { hitTriggers = value; }
        }

        // ---- Queries ----

        /// <summary>The nearest collider on the segment start..end, on the layers of layerMask.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 delta = end - start;
            float length = delta.magnitude;
            Vector2 direction = length > 0f ? delta / length : Vector2.zero;
            return Cast(start, direction, length, layerMask);
        }

        /// <summary>The nearest collider on the ray from origin along direction, within distance, on the layers of layerMask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            float length = direction.magnitude;
            Vector2 unit = length > 0f ? direction / length : Vector2.zero;
            float maxDistance = float.IsNaN(distance) || distance < 0f ? 0f : distance;
            return Cast(origin, unit, maxDistance, layerMask);
        }

        /// <summary>
        /// Tests the ray origin + direction * t, 0 &lt;= t &lt;= maxDistance (direction unit length, or zero for a point
        /// test) against every live enabled collider on the mask.
        /// </summary>
        static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float maxDistance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in StandIn.Live<Collider2D>().ToArray())
            {
                if (!Queryable(collider, layerMask))
                    continue;
                Shape2D shape = collider.WorldShape();
                if (!CastShape(shape, origin, direction, maxDistance, out float distance, out bool inside))
                    continue;
                if (inside && !startInColliders)
                    continue;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = new RaycastHit2D(collider, origin + direction * distance);
                }
            }
            return best;
        }

        static bool Queryable(Collider2D collider, int layerMask)
        {
            if (collider == null || !collider.enabled)
                return false;
            if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                return false;
            if (collider.isTrigger && !hitTriggers)
                return false;
            // A collider whose body is out of the simulation is out of the physics world.
            Rigidbody2D body = collider.attachedRigidbody;
            return body == null || body.simulated;
        }

        static bool CastShape(Shape2D shape, Vector2 origin, Vector2 direction, float maxDistance,
            out float distance, out bool inside)
        {
            distance = 0f;
            inside = false;
            if (shape.isCircle)
                return CastCircle(shape.center, shape.radius, origin, direction, maxDistance, ref distance, ref inside);
            return CastOutline(shape.points, shape.closed, origin, direction, maxDistance, ref distance, ref inside);
        }

        static bool CastCircle(Vector2 center, float radius, Vector2 origin, Vector2 direction, float maxDistance,
            ref float distance, ref bool inside)
        {
            Vector2 m = origin - center;
            float c = m.sqrMagnitude - radius * radius;
            if (c <= Tolerance * Math.Max(1f, radius))
            {
                inside = true;
                return true;
            }
            if (direction.x == 0f && direction.y == 0f)
                return false;
            float b = Vector2.Dot(m, direction);
            if (b > 0f)
                return false;
            float disc = b * b - c;
            if (disc < 0f)
                return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
                t = 0f;
            if (t > maxDistance)
                return false;
            distance = t;
            return true;
        }

        static bool CastOutline(Vector2[] points, bool closed, Vector2 origin, Vector2 direction, float maxDistance,
            ref float distance, ref bool inside)
        {
            if (points == null || points.Length == 0)
                return false;
            if (points.Length == 1)
            {
                if ((origin - points[0]).sqrMagnitude > Tolerance * Tolerance)
                    return false;
                inside = true;
                return true;
            }

            int edges = closed && points.Length > 2 ? points.Length : points.Length - 1;
            bool within = closed && points.Length > 2 && ContainsPoint(points, origin);
            for (int i = 0; i < edges && !within; i++)
                within = DistanceToSegment(origin, points[i], points[(i + 1) % points.Length]) <= Tolerance;
            if (within)
            {
                inside = true;
                return true;
            }

            bool found = false;
            float best = float.PositiveInfinity;
            for (int i = 0; i < edges; i++)
            {
                Vector2 a = points[i];
                Vector2 e = points[(i + 1) % points.Length] - a;
                float denominator = Cross(direction, e);
                if (Math.Abs(denominator) < 1e-12f)
                    continue;
                Vector2 w = a - origin;
                float t = Cross(w, e) / denominator;
                float s = Cross(w, direction) / denominator;
                if (t < 0f || t > maxDistance || s < 0f || s > 1f || t >= best)
                    continue;
                best = t;
                found = true;
            }
            if (found)
                distance = best;
            return found;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        static bool ContainsPoint(Vector2[] polygon, Vector2 p)
        {
            bool result = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 a = polygon[i];
                Vector2 b = polygon[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    result = !result;
            }
            return result;
        }

        static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float lengthSquared = ab.sqrMagnitude;
            float t = lengthSquared > 0f ? Math.Clamp(Vector2.Dot(p - a, ab) / lengthSquared, 0f, 1f) : 0f;
            return (a + ab * t - p).magnitude;
        }

        // ---- Ignore pairs (kept and read back; queries have no source collider, so they do not use them) ----

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null)
                throw new ArgumentNullException(nameof(collider1), "Collider1 cannot be null.");
            if (collider2 == null)
                throw new ArgumentNullException(nameof(collider2), "Collider2 cannot be null.");
            if (ignore)
                ignoredPairs.Add(PairKey(collider1, collider2));
            else
                ignoredPairs.Remove(PairKey(collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            if (collider1 == null || collider2 == null)
                return false;
            return ignoredPairs.Contains(PairKey(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            CheckLayer(layer1, nameof(layer1));
            CheckLayer(layer2, nameof(layer2));
            if (ignore)
            {
                ignoredLayers[layer1] |= 1u << layer2;
                ignoredLayers[layer2] |= 1u << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1u << layer2);
                ignoredLayers[layer2] &= ~(1u << layer1);
            }
        }

        static void CheckLayer(int layer, string name)
        {
            if (layer < 0 || layer > 31)
                throw new ArgumentOutOfRangeException(name, layer, "Layer numbers must be between 0 and 31.");
        }

        static (int, int) PairKey(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x <= y ? (x, y) : (y, x);
        }

        // ---- Stepping and reset (called by the core) ----

        /// <summary>One fixed step of every live Rigidbody2D (dt = Time.fixedDeltaTime).</summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0f)
                return;
            // Unlike Unity's public Physics2D.Simulate, which also finds and solves contacts and
            // returns a bool, this only moves each body on its own, so bodies pass through one
            // another.
            foreach (Rigidbody2D body in StandIn.Live<Rigidbody2D>().ToArray())
                if (body != null)
                    body.Step(dt);
        }

        /// <summary>Gravity, query settings and ignore pairs back to their defaults.</summary>
        internal static void ResetStandIn()
        {
            gravityNow = DefaultGravity;
            hitTriggers = true;
            startInColliders = true;
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
        }
    }

    /// <summary>The result of a 2D query; converts to true when something was hit.</summary>
    public struct RaycastHit2D
    {
        /// <summary>
        /// Unity's RaycastHit2D also carries distance, fraction, normal, rigidbody and transform;
        /// this stub keeps only the collider and the hit point, so callers here cannot read how far
        /// away the hit was.
        /// </summary>
        Collider2D m_Collider;
        Vector2 m_Point;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            m_Collider = collider;
            m_Point = point;
        }

        /// <summary>The collider hit; null when nothing was hit.</summary>
        public Collider2D collider
        {
            get { return m_Collider; }
        }

        /// <summary>Where the query met the collider's edge (the start when it began inside); zero when nothing was hit.</summary>
        public Vector2 point
        {
            get { return m_Point; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }
}
