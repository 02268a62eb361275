/// <summary>
/// Kinds of effect an ability can apply.
/// </summary>
public enum AbilityEffectType
{
    Stun,
    Periodic,
    MovementSpeed,
    Shield,
    Silence,
    Attribute,
    BasicAbilitySpeed,
    DamageDealt,
    DamageRecieved,
    HealingDealt,
    HealingRecieved,
    Powerup,
    Sleep,
    Dispel,
    Reflect,
    Link,
    FactionSwitch,
    Steal,
    Fear
}
