/// <summary>
/// Five powerup effects, from LowGravity to OneShotKill.
/// </summary>
public enum PowerupEffect
{
    LowGravity,
    XpGain,
    Luck,
    Invincible,
    OneShotKill
}
