/// <summary>
/// Six elements: Fire, Water, Nature, Shadow, Spirit and Void.
/// </summary>
public enum Element
{
    Fire,
    Water,
    Nature,
    Shadow,
    Spirit,
    Void
}
