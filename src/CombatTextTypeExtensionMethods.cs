/*
 * Maps each combat-text type to the animation speed set on spawned text.
 */
using UnityEngine;

public static class CombatTextTypeExtensionMethods
{
  const float slowSpeed = 0.5f;
  const float mediumSpeed = 0.75f;
  const float defaultSpeed = 1f;

  /// <summary>
  /// Info and Xp get 0.5, Crit and Healing get 0.75, and every other type gets 1.
  /// </summary>
  public static float GetSpeed(this CombatTextType type)
  {
    if (type == CombatTextType.Info || type == CombatTextType.Xp)
    {
      return slowSpeed;
    }
    else if (type == CombatTextType.Crit || type == CombatTextType.Healing)
    {
      return mediumSpeed;
    }
    else 
    {
      return defaultSpeed;
    }
  }
}
