/// <summary>
/// Two effect scaling modes, Add and Multiply, valued 0 and 1.
/// </summary>
public enum AbilityEffectScalingMode
{
    Add,
    Multiply
}
