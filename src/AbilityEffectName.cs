/// <summary>
/// Names the five ability effects: Chill, Ignite, Shock, Pacify, Expose.
/// </summary>
public enum AbilityEffectName
{
    Chill,
    Ignite,
    Shock,
    Pacify,
    Expose
}
