/// <summary>
/// Marks Armor, Crit, Dodge and Power as percent-based; Health and any other type return false.
/// </summary>
public static class AttributeTypeExtensionMethods
{
    public static bool IsPercentBased(this AttributeType attributeType)
    {
        return attributeType == AttributeType.Armor || attributeType == AttributeType.Crit || attributeType == AttributeType.Dodge || attributeType == AttributeType.Power;
    }
}
