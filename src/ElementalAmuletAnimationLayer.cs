/// <summary>
/// Elemental amulet animation layers, AmuletIdle at index 0 through Keys at 4.
/// </summary>
public enum ElementalAmuletAnimationLayer
{
    AmuletIdle,
    Base,
    AmuletTransform,
    Boss,
    Keys
}
