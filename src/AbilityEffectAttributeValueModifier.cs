/// <summary>
/// How an effect alters an attribute value: Add or Scale.
/// </summary>
public enum AbilityEffectAttributeValueModifier
{
    Add,
    Scale
}
