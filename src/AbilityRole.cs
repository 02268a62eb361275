/// <summary>
/// Ability roles: Offensive, the zero default, or Defensive.
/// </summary>
public enum AbilityRole
{
    Offensive,
    Defensive
}
