/// <summary>
/// Stores a flat amount and a multiplier; GetValue adds the extra flat amount before multiplying,
/// e.g. (3+2)*1.5*2 = 15.
/// </summary>
public class AttributeValue
{
    public float raw;
    public float scalar;
    public AttributeValue(float raw = 0, float scalar = 1)
    {
        this.raw = raw;
        this.scalar = scalar;
    }

    public float GetValue(float additionalRaw = 0, float additionalScalar = 1)
    {
        return (raw + additionalRaw) * scalar * additionalScalar;
    }
}
