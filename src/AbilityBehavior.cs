/// <summary>
/// Two ability behaviors, Detrimental or Beneficial, valued 0 and 1.
/// </summary>
public enum AbilityBehavior
{
    Detrimental,
    Beneficial
}
