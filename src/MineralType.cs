/// <summary>
/// Six mineral types whose name digit equals their value, so Mineral3 is 3.
/// </summary>
public enum MineralType
{
    Mineral0,
    Mineral1,
    Mineral2,
    Mineral3,
    Mineral4,
    Mineral5
}
