// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D body moved by Physics2D.Simulate once per fixed step: gravity times gravityScale, the forces and torques
    /// added since the last step, drag, then the constraints; it then moves its transform. No contacts are solved.
    /// </summary>
    public class Rigidbody2D : Component
    {
        const float MinMass = 0.0001f;
        const float MaxMass = 1000000f;

        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_LinearDrag = 0f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] RigidbodyConstraints2D m_Constraints = RigidbodyConstraints2D.None;
        [SerializeField] CollisionDetectionMode2D m_CollisionDetection = CollisionDetectionMode2D.Discrete;

        [NonSerialized] Vector2 velocityNow;
        [NonSerialized] float angularVelocityNow;
        [NonSerialized] Vector2 pendingForce;
        [NonSerialized] float pendingTorque;

        /// <summary>False takes the body (and its colliders) out of the simulation: no movement, no forces, no query hits.</summary>
        public bool simulated
        {
            get { return m_Simulated; }
            set
            {
                m_Simulated = value;
                if (!value)
                    ClearForces();
            }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = float.IsNaN(value) ? MinMass : Math.Clamp(value, MinMass, MaxMass); }
        }

        public float drag
        {
            get { return m_LinearDrag; }
            set { m_LinearDrag = Math.Max(0f, value); }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get { return m_CollisionDetection; }
            set { m_CollisionDetection = value; }
        }

        /// <summary>Units per second.</summary>
        public Vector2 velocity
        {
            get { return velocityNow; }
            set
            {
                if (m_BodyType != RigidbodyType2D.Static)
                    velocityNow = value;
            }
        }

        /// <summary>The transform's world position (x, y); setting it keeps z.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!TakesForces)
                return;
            if (mode == ForceMode2D.Impulse)
                velocityNow += force / m_Mass;
            else
                pendingForce += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!TakesForces)
                return;
            if (mode == ForceMode2D.Impulse)
            {
                float inertia = Inertia();
                if (inertia > 0f)
                    angularVelocityNow += torque / inertia * Mathf.Rad2Deg;
            }
            else
            {
                pendingTorque += torque;
            }
        }

        bool TakesForces
        {
            get { return m_Simulated && m_BodyType == RigidbodyType2D.Dynamic; }
        }

        void ClearForces()
        {
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
        }

        /// <summary>
        /// Rotational inertia about the body's centre from its first enabled collider on the same object
        /// (circle: m r²/2; other shapes: their world bounds as a box, m (w² + h²)/12); 0 without one, so torque
        /// does not turn a body that has no shape.
        /// </summary>
        float Inertia()
        {
            foreach (Collider2D collider in GetComponents<Collider2D>())
            {
                if (collider == null || !collider.enabled)
                    continue;
                if (collider is CircleCollider2D circle)
                {
                    float r = circle.WorldRadius();
                    return 0.5f * m_Mass * r * r;
                }
                Vector3 size = collider.bounds.size;
                return m_Mass * (size.x * size.x + size.y * size.y) / 12f;
            }
            return 0f;
        }

        /// <summary>One fixed step of dt seconds (called by Physics2D.Simulate).</summary>
        internal void Step(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static)
            {
                ClearForces();
                return;
            }

            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                velocityNow += (Physics2D.gravity * m_GravityScale + pendingForce / m_Mass) * dt;
                if (pendingTorque != 0f)
                {
                    float inertia = Inertia();
                    if (inertia > 0f)
                        angularVelocityNow += pendingTorque / inertia * dt * Mathf.Rad2Deg;
                }
                velocityNow *= 1f / (1f + m_LinearDrag * dt);
                angularVelocityNow *= 1f / (1f + m_AngularDrag * dt);
            }
            ClearForces();

            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                velocityNow.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                velocityNow.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
                angularVelocityNow = 0f;

            if (velocityNow.x != 0f || velocityNow.y != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + velocityNow.x * dt, p.y + velocityNow.y * dt, p.z);
            }
            if (angularVelocityNow != 0f)
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocityNow * dt) * transform.rotation;
        }
    }
}
