/// <summary>
/// Stores five integer attributes, which are read and changed by AttributeType through switches,
/// combined field by field with + and -, and printed one per line. Percentages divide by 10000,
/// which matches maxAttributeValue, so 2500 armor reads as 0.25. Types outside the five cases read
/// as 0 and are ignored when incremented.
/// </summary>
[System.Serializable]
public class Attributes
{
    /// <summary>
    /// Matches the five int fields and the five cases in each switch below.
    /// </summary>
    public const int numberOfAttributes = 5;
    /// <summary>
    /// GetPercent's divisor equals this value, so 10000 reads as 1.0, or 100%.
    /// </summary>
    public const int maxAttributeValue = 10000;
    public int health, armor, crit, dodge, power;
    public Attributes(int health = 0, int armor = 0, int crit = 0, int dodge = 0, int power = 0)
    {
        this.health = health;
        this.armor = armor;
        this.crit = crit;
        this.dodge = dodge;
        this.power = power;
    }

    public int GetValue(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.Health:
                return health;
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

    /// <summary>
    /// Scales every type, Health included, as a fraction of 10000, so 5000 health gives 0.5.
    /// </summary>
    public float GetPercent(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.Health:
                return health / 10000f;
            case AttributeType.Armor:
                return armor / 10000f;
            case AttributeType.Crit:
                return crit / 10000f;
            case AttributeType.Dodge:
                return dodge / 10000f;
            case AttributeType.Power:
                return power / 10000f;
            default:
                return 0;
        }
    }


    /// <summary>
    /// Adds in place, so a negative amount subtracts; the result is not clamped to zero or to
    /// maxAttributeValue, and types outside the five cases change nothing.
    /// </summary>
    public void IncrementValue(AttributeType type, int amount)
    {
        switch (type)
        {
            case AttributeType.Health:
                health += amount;
                break;
            case AttributeType.Armor:
                armor += amount;
                break;
            case AttributeType.Crit:
                crit += amount;
                break;
            case AttributeType.Dodge:
                dodge += amount;
                break;
            case AttributeType.Power:
                power += amount;
                break;
        }
    }
    /// <summary>
    /// Both operators return a new instance and leave their operands unchanged; a null operand
    /// throws NullReferenceException when its fields are read.
    /// </summary>
    public static Attributes operator +(Attributes a1, Attributes a2)
    {
        return new Attributes(a1.health + a2.health, a1.armor + a2.armor, a1.crit + a2.crit, a1.dodge + a2.dodge, a1.power + a2.power);
    }
    public static Attributes operator -(Attributes a1, Attributes a2)
    {
        return new Attributes(a1.health - a2.health, a1.armor - a2.armor, a1.crit - a2.crit, a1.dodge - a2.dodge, a1.power - a2.power);
    }
    /// <summary>
    /// Gives five lines such as "Health:120", always in the order Health, Armor, Crit, Dodge,
    /// Power.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}\n{1}\n{2}\n{3}\n{4}", GetAttributeString(AttributeType.Health), GetAttributeString(AttributeType.Armor), GetAttributeString(AttributeType.Crit), GetAttributeString(AttributeType.Dodge), GetAttributeString(AttributeType.Power));
    }

    private string GetAttributeString(AttributeType attributeType)
    {
        return string.Format("{0}:{1}", attributeType, GetValue(attributeType));
    }
}
