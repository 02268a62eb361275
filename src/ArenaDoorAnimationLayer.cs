/// <summary>
/// Arena door animation layers: Door at index 0, Lever at 1.
/// </summary>
public enum ArenaDoorAnimationLayer
{
    Door,
    Lever
}
