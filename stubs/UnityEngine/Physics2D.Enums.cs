// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    /// <summary>How AddForce and AddTorque change a Rigidbody2D.</summary>
    public enum ForceMode2D
    {
        /// <summary>Added to the body's force, applied over the next fixed step (scaled by the step and the mass).</summary>
        Force = 0,
        /// <summary>Changes the velocity at once by force / mass.</summary>
        Impulse = 1
    }

    /// <summary>Axes a Rigidbody2D may not move or turn on.</summary>
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation
    }

    /// <summary>Dynamic bodies feel gravity and forces, kinematic ones only move by their velocity, static ones never move.</summary>
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Static = 2
    }

    /// <summary>Kept as data: the stand-in detects no collisions.</summary>
    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }
}
