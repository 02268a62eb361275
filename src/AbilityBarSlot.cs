/// <summary>
/// Lists the three ability bar slots, Ability1 through Ability3.
/// </summary>
public enum AbilityBarSlot
{
    Ability1,
    Ability2,
    Ability3
}
