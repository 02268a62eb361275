// Stand-in for the Unity engine, written for this project; not the engine.

namespace UnityEngine
{
    /// <summary>A joint to another body; kept as data (the stand-in solves no joints).</summary>
    public class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedRigidBody;

        /// <summary>The other body; null means the joint holds to a fixed point in the world.</summary>
        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedRigidBody; }
            set { m_ConnectedRigidBody = value; }
        }
    }

    /// <summary>A joint held at an anchor on this body and one on the connected body (local spaces).</summary>
    public class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor = Vector2.zero;

        public Vector2 anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }
    }

    /// <summary>A hinge: data only.</summary>
    public class HingeJoint2D : AnchoredJoint2D
    {
    }
}
