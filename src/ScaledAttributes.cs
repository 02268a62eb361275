/*
 * Holds five float attributes that can be added and subtracted field by field, and formats them
 * for display. GetValue rounds only Health. GetAttributeString shows Armor, Crit and Dodge as
 * percentages and the other types with at most one decimal, and ToString joins all five as
 * labelled lines.
 */
using UnityEngine;
[System.Serializable]
public class ScaledAttributes
{
    public float health, armor, crit, dodge, power;
    public ScaledAttributes(float health = 0, float armor = 0, float crit = 0, float dodge = 0, float power = 0)
    {
        this.health = health;
        this.armor = armor;
        this.crit = crit;
        this.dodge = dodge;
        this.power = power;
    }

    public float GetValue(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.Health:
                // Mathf.Round rounds halves to the even number, so 2.5 health reads as 2 and 3.5
                // reads as 4.
                return Mathf.Round(health);
            case AttributeType.Armor:
                return armor;
            case AttributeType.Crit:
                return crit;
            case AttributeType.Dodge:
                return dodge;
            case AttributeType.Power:
                return power;
            default:
                return 0;
        }
    }

    public static ScaledAttributes operator +(ScaledAttributes ma1, ScaledAttributes ma2)
    {
        return new ScaledAttributes(ma1.health + ma2.health, ma1.armor + ma2.armor, ma1.crit + ma2.crit, ma1.dodge + ma2.dodge, ma1.power + ma2.power);
    }
    public static ScaledAttributes operator -(ScaledAttributes ma1, ScaledAttributes ma2)
    {
        return new ScaledAttributes(ma1.health - ma2.health, ma1.armor - ma2.armor, ma1.crit - ma2.crit, ma1.dodge - ma2.dodge, ma1.power - ma2.power);
    }

    public string GetAttributeString(AttributeType attributeType)
    {
        // Power is percent-based but is left out here, so a power of 1.5 shows "1.5" while a crit
        // of 0.25 shows "25%".
        return attributeType.IsPercentBased() && attributeType != AttributeType.Power ? GetPercentAttributeString(attributeType) : GetValue(attributeType).ToString("0.#");
    }

    public string GetPercentAttributeString(AttributeType attributeType)
    {
        // Multiplies by 100 and keeps at most two decimals, so 0.125 becomes "12.5%".
        return string.Format("{0}%", (GetValue(attributeType) * 100).ToString("0.##"));
    }
    
    public override string ToString()
    {
        return string.Format("{0}\n{1}\n{2}\n{3}\n{4}", GetAttributeStringWithLabel(AttributeType.Health), GetAttributeStringWithLabel(AttributeType.Armor), GetAttributeStringWithLabel(AttributeType.Crit), GetAttributeStringWithLabel(AttributeType.Dodge), GetAttributeStringWithLabel(AttributeType.Power));
    }

    /// <summary>
    /// Puts the enum name before the formatted value, e.g. "Dodge: 12.5%".
    /// </summary>
    private string GetAttributeStringWithLabel(AttributeType attributeType)
    {
        return string.Format("{0}: {1}", attributeType, GetAttributeString(attributeType));
    }
}
