/*
 * Serializable settings and state for a character's basic attack, cooldowns, crit and projectile
 * tuning, combat-exit timing, and the spawner used for its combat text.
 */
using UnityEngine;

[System.Serializable]
public class CharacterCombat
{
  public const int minAbilityValue = 1;

  public CombatTextSpawner combatTextSpawner;

  public AbilityType basicAbilityType;
  public Ability   basicMeleeAbility;
  public Ability   basicProjectileAbility;

  public Cooldown basicAbilityCooldown;
  public Cooldown abilityGlobalCooldown;
  public float basicAbilityRadius;

  public float critMultiplier;

  public float abilityValueVariation;

  public float meleeDuration;
  public float projectileSpeed;
  public float projectileGravity;

  public bool inCombat;
  public bool canExitCombat;
  public Cooldown exitCombatTimer;

  /// <summary>
  /// The projectile ability is chosen only for AbilityType.Projectile; every other type uses the
  /// melee ability.
  /// </summary>
  public Ability BasicAbility { get { return basicAbilityType == AbilityType.Projectile ? basicProjectileAbility : basicMeleeAbility; } }
}
