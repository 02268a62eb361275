/*
 * An effect that changes a character attribute; it adds the {AVT} and {AT} placeholders to the
 * base description.
 */
using UnityEngine;

public class AbilityEffectAttribute : AbilityEffect
{
    public AbilityEffectAttributeValueModifier attributeValueType;
    public AttributeType attributeType;

    public override string GetDefaultDescription()
    {
        // With Add, value 0.1 and duration 5, this reads "Gain an additional 10%", followed by the
        // attribute type and "for 5 sec".
        return string.Format("{0} an additional {1} {2} for {3} sec", attributeValueType.ToDescriptionString(), GetPercentString(value), attributeType, duration);
    }

    public override string GetDescription()
    {
        return base.GetDescription()
            .Replace("{AVT}", attributeValueType.ToDescriptionString())
            .Replace("{AT}", attributeType.ToString());
    }
}

public static class AbilityEffectAttributeValueModifierExtensionMethods
{
    public static string ToDescriptionString(this AbilityEffectAttributeValueModifier abilityEffectAttributeValueModifier)
    {
        // Only Add and Scale have labels; any other modifier gives an empty string.
        switch (abilityEffectAttributeValueModifier)
        {
            case AbilityEffectAttributeValueModifier.Add:
                return "Gain";
            case AbilityEffectAttributeValueModifier.Scale:
                return "Scale";
            default:
                return string.Empty;
        }
    }
}
