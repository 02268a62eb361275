/// <summary>
/// Door animation layers: Base at index 0 and Lock at 1.
/// </summary>
public enum DoorAnimationLayer
{
    Base,
    Lock
}
