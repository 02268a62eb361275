/// <summary>
/// Three boss mechanics: throwing bombs, spawning effect zones or beam emitters.
/// </summary>
public enum BossMechanic
{
    ThrowBombs,
    SpawnEffectZones,
    SpawnBeamEmitters
}
