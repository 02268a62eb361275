// Stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine
{
    /// <summary>
    /// What OnCollisionEnter2D (and Stay/Exit) receives. The stand-in detects no collisions: the host and tests build
    /// one and deliver it with SendMessage. collider is the incoming (other) object's collider, otherCollider the
    /// receiver's own.
    /// </summary>
    public class Collision2D
    {
        readonly Collider2D m_Collider;
        readonly Vector2 m_RelativeVelocity;

        // Stand-in only: the host and tests build the collision they deliver with SendMessage("OnCollisionEnter2D", ...).
        public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            m_Collider = collider;
            m_RelativeVelocity = relativeVelocity;
        }

        /// <summary>The incoming object's collider.</summary>
        public Collider2D collider
        {
            get { return m_Collider; }
        }

        /// <summary>The incoming collider's GameObject.</summary>
        public GameObject gameObject
        {
            get { return m_Collider != null ? m_Collider.gameObject : null; }
        }

        /// <summary>The incoming collider's Transform.</summary>
        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        /// <summary>The velocity of the two bodies relative to each other at the contact.</summary>
        public Vector2 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }
    }
}
