/// <summary>
/// Four value modifier choices; Default is zero, so an unset field reads Default.
/// </summary>
public enum AbilityEffectValueModifier
{
    Default,
    AbilityValuePercent,
    AbilityValuePercentEffective,
    TargetHealthPercent
}
