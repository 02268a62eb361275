/// <summary>
/// Beam emitter behaviors; None is zero, then rotating, oscillating or tracking.
/// </summary>
public enum BeamEmitterBehavior
{
    None,
    Rotate,
    Oscillate,
    TrackBoss,
    TrackPlayer
}
