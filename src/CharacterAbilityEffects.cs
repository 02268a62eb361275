/*
 * Keeps a character's list of timed ability effects and answers combat and movement queries by
 * scanning the effects that have not expired. Update drops expired effects each frame and ticks
 * the diminishing-returns records, which are kept per effect name. Add and TryReapply start or
 * refresh effects. When an effect's stack becomes full, they store the current diminishing-returns
 * value on it and then create or refresh that name's record. Modifier and state properties
 * recompute from the list on every read, so nothing is cached between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterAbilityEffects : MonoBehaviour 
{

  // Properties

  public float diminishingReturnsDuration;

  public List<AbilityEffect> abilityEffects;
  public List<AbilityEffectDiminishingReturn> diminishingReturns;

  // Defaults
  public float baseDamageDealt = defaultDamageDealt;
  public float baseDamageReceived = defaultDamageReceived;
  public float baseMovementSpeed = defaultMovementSpeed;
  /// <summary>
  /// Only the multiplier field here that is not public; it feeds BasicAbilitySpeedModifier just as
  /// the public base values feed theirs.
  /// </summary>
  float baseBasicAbilitySpeed = defaultBasicAbilitySpeed;

  const float defaultShield = 0f;
  const bool defaultImmobilized = false;
  const float defaultMovementSpeed = 1f;
  const float defaultDamageDealt = 1f;
  const float defaultDamageReceived = 1f;
  const float defaultHealingDealt = 1f;
  const float defaultHealingReceived = 1f;
  const float defaultBasicAbilitySpeed = 1f;

  const float defaultAbilityValueModifier = 1f;
  public const float defaultRawAttributeModifier = 0f;
  public const float defaultScalarAttributeModifier = 1f;

  const float defaultXpModifier = 1f;
  const float defaultGravityModifier = 1f;
  const float defaultLuckChance = 0f;

  // Constants
  const float maximumJumpPower = 1.5f;

  // Methods

	void Update() 
  {
    // Only expired effects are pruned here; the RemoveAll methods below only call Remove on
    // effects and leave the list alone.
    abilityEffects.RemoveAll(effect => effect.Expired);
    UpdateDiminishingReturns(Time.deltaTime);
	}

	public bool CanAdd(AbilityEffect abilityEffect)
	{
 		// Counts only unexpired copies. With maxStackCount 3 and two active copies this returns
 		// true, and with three it returns false.
 		return abilityEffect.InfiniteStackCount || GetStackCount(abilityEffect) < abilityEffect.maxStackCount;
	}

  public void Add(AbilityEffect abilityEffect)
  {
    Debug.Log("Add " + abilityEffect);
    // CanAdd is not checked here. The effect is appended before the diminishing-returns check, so
    // the stack count in that check already includes it.
    abilityEffects.Add(abilityEffect);
    TryApplyDiminishingReturns(abilityEffect);
  }

  public void TryReapply(AbilityEffect abilityEffect, float abilityEffectValue)
  {
    // Of all same effects, the one with the lowest Percent is refreshed. Expired copies are not
    // skipped here, unlike in GetStackCount.
    AbilityEffect lowestPercentageEffect = null;
    foreach (AbilityEffect effect in abilityEffects)
    {
      if (effect.IsSame(abilityEffect))
      {
        if (lowestPercentageEffect == null || effect.Percent < lowestPercentageEffect.Percent)
        {
          lowestPercentageEffect = effect;
        }
      }
    }

    if (lowestPercentageEffect != null)
    {
      // Runs before Restart, so a full stack picks up the diminishing-returns value before the
      // effect restarts with the new duration and value.
      TryApplyDiminishingReturns(lowestPercentageEffect);
      lowestPercentageEffect.duration = abilityEffect.duration;
      lowestPercentageEffect.Restart(abilityEffectValue);
    }
  }

  void UpdateDiminishingReturns(float dt)
  {
    foreach (AbilityEffectDiminishingReturn diminishingReturn in diminishingReturns)
    {
      diminishingReturn.Update(dt);
    }
    diminishingReturns.RemoveAll(diminishingReturn => diminishingReturn.Expired);
  }

  /// <summary>
  /// Returns the Value of the first unexpired record whose name matches, or 0 when the effect does
  /// not use diminishing returns or no record exists yet.
  /// </summary>
  float GetDiminishingReturnsValue(AbilityEffect abilityEffect)
  {
    if (abilityEffect.diminishingReturns) 
    {
      foreach (AbilityEffectDiminishingReturn diminishingReturn in diminishingReturns)
      {
        if (!diminishingReturn.Expired && diminishingReturn.effectName == abilityEffect.effectName) 
        {
          return diminishingReturn.Value;
        }
      }
    }
    return 0f;
  }

  void TryApplyDiminishingReturns(AbilityEffect abilityEffect)
  {
    // Triggers only when the stack count equals maxStackCount exactly. With a max of 3, the third
    // copy triggers it and the second does not.
    if (abilityEffect.diminishingReturns && GetStackCount(abilityEffect) == abilityEffect.maxStackCount)
    {
      // Reads the value before AddDiminishingReturns refreshes the record, so the first full stack
      // gets 0 and later ones get the existing record's value.
      abilityEffect.SetDiminishingReturnsValue(GetDiminishingReturnsValue(abilityEffect));
      AddDiminishingReturns(abilityEffect.effectName, diminishingReturnsDuration);
    }
  }

  void AddDiminishingReturns(string abilityEffectName, float duration)
  {
    // Matches by name alone, so an existing record is refreshed rather than duplicated and each
    // name has at most one entry.
    foreach (AbilityEffectDiminishingReturn diminishingReturn in diminishingReturns)
    {
      if (diminishingReturn.effectName == abilityEffectName) 
      {
        diminishingReturn.Refresh(duration);
        return;
      }
    }

    diminishingReturns.Add(new AbilityEffectDiminishingReturn(abilityEffectName, duration));
  }

  public void RemoveAll()
  {
    foreach(AbilityEffect abilityEffect in abilityEffects)
    {
      abilityEffect.Remove();
    }
  }

  public void RemoveAll(AbilityBehavior abilityBehavior)
  {
    foreach (AbilityEffect abilityEffect in abilityEffects)
    {
      if (abilityEffect.abilityBehavior == abilityBehavior)
      {
        abilityEffect.Remove();
      }
    }
  }

  public void RemoveAll(AbilityEffectType abilityEffectType)
  {
    foreach (AbilityEffect abilityEffect in abilityEffects)
    {
      if (abilityEffect.type == abilityEffectType)
      {
        abilityEffect.Remove();
      }
    }
  }

  public void RemoveAllPotion(Element element)
  {
    foreach (AbilityEffect abilityEffect in GetActivePotionAbilityEffects(element))
    {
      abilityEffect.Remove();
    }
  }

  public bool Stunned 
  {
    // Each state flag is true while at least one unexpired effect of its type is in the list.
    get { return GetActiveAbilityEffects(AbilityEffectType.Stun).Count() > 0; } 
  }

  public bool Sleeping 
  {
    get { return GetActiveAbilityEffects(AbilityEffectType.Sleep).Count() > 0; } 
  }

  public bool Silenced 
  {
    get { return GetActiveAbilityEffects(AbilityEffectType.Silence).Count() > 0; } 
  }

  public bool Reflecting
  {
    get { return GetActiveAbilityEffects(AbilityEffectType.Reflect).Count() > 0; }
  }

  public bool FactionSwitched
  {
    get { return GetActiveAbilityEffects(AbilityEffectType.FactionSwitch).Count() > 0; }
  }

  public bool Feared
  {
    get { return GetActiveAbilityEffects(AbilityEffectType.Fear).Count() > 0; }
  }

  public float MovementSpeedModifier
  {
    get { return GetModifierValue(AbilityEffectType.MovementSpeed, defaultMovementSpeed, baseMovementSpeed); }
  }

  public float JumpPowerModifier
  {
    // Jumping follows movement speed but is capped. A speed modifier of 2 gives 1.5, and 0.8 gives
    // 0.8.
    get { return Mathf.Min(maximumJumpPower, MovementSpeedModifier); }
  }

  public float BasicAbilitySpeedModifier
  {
    get { return GetModifierValue(AbilityEffectType.BasicAbilitySpeed, defaultBasicAbilitySpeed, baseBasicAbilitySpeed); }
  }

  public float DamageDealtModifier 
  { 
    get { return GetModifierValue(AbilityEffectType.DamageDealt, defaultDamageDealt, baseDamageDealt); } 
  }

  public float DamageReceivedModifier 
  { 
    // Uses the base value, so a baseDamageReceived of 0.5 halves the result before any effects
    // apply.
    get { return GetModifierValue(AbilityEffectType.DamageRecieved, defaultDamageReceived, baseDamageReceived); } 
  }

  public float HealingDealtModifier 
  { 
    // No base value is passed, so the method's default of 1 applies and only the default and the
    // effects count.
    get { return GetModifierValue(AbilityEffectType.HealingDealt, defaultHealingDealt); } 
  }

  public float HealingReceivedModifier 
  { 
    get { return GetModifierValue(AbilityEffectType.HealingRecieved, defaultHealingReceived); } 
  }

  public float GetAbilityValueModifier(AbilityValueType abilityObjectValueType)
  {
    switch (abilityObjectValueType)
    {
      case AbilityValueType.Damage: return DamageDealtModifier;
      case AbilityValueType.Healing: return HealingDealtModifier;
      // Value types other than Damage and Healing are unscaled.
      default: return defaultAbilityValueModifier;
    }
  }

  public float GetScalarAttributeModifier(AttributeType attributeType)
  {
    float modifier = defaultScalarAttributeModifier;
    // The foreach casts each Attribute-type effect to AbilityEffectAttribute, so every effect of
    // that type must be one or the loop throws.
    foreach (AbilityEffectAttribute effect in GetActiveAbilityEffects(AbilityEffectType.Attribute))
    {
      if (effect.attributeType == attributeType && effect.attributeValueType == AbilityEffectAttributeValueModifier.Scale)
      {
        // Scale effects multiply together. Values 1.5 and 0.5 on the same attribute give 0.75, and
        // none gives 1.
        modifier *= effect.value;
      }
    }
    return modifier;
  }

  public float GetRawAttributeModifier(AttributeType attributeType)
  {
    float modifier = defaultRawAttributeModifier;
    foreach (AbilityEffectAttribute effect in GetActiveAbilityEffects(AbilityEffectType.Attribute))
    {
      if (effect.attributeType == attributeType && effect.attributeValueType == AbilityEffectAttributeValueModifier.Add)
      {
        // Add effects sum from 0. Values 3 and -1 give 2.
        modifier += effect.value;
      }
    }
    return modifier;
  }

  /// <summary>
  /// Needs the movement modifier to be exactly 0; a very small non-zero speed does not count.
  /// </summary>
  public bool Immobilized { get { return Stunned || Sleeping || MovementSpeedModifier == 0f; } }

  public bool Shielded { get { return Shield > 0f; } }

  public float Shield
  {
    get 
    { 
      float shield = 0f;
      foreach (AbilityEffect effect in GetActiveAbilityEffects(AbilityEffectType.Shield))
      {
        shield += effect.value;
      }
      return shield;
    }
  }

  public float TryDamageShield(float damage)
  {
    float damageShielded = 0f;

    Debug.Log("Original Damage: " + damage);

    // Shields are used up in list order. With shields of 30 and 50 and 40 damage, the first breaks
    // and absorbs 30, and the second drops to 40 and absorbs 10, returning 40.
    foreach (AbilityEffect effect in GetActiveAbilityEffects(AbilityEffectType.Shield))
    {
      // Full Block
      if (effect.value > damage)
      {
        effect.value -= damage;
        damageShielded += damage;
        break;
      }

      // Break Shield
      {
        Debug.Log("Break Shield");

        // The remaining damage is reduced only on the local copy. The caller gets back the amount
        // absorbed, not the amount left over.
        damage -= effect.value;
        damageShielded += effect.value;

        effect.Remove();
      }
    }

    Debug.Log("Damage Absorbed: " + damageShielded);
    return damageShielded;
  }

  public bool Invincible { get { return HasPowerup(PowerupEffect.Invincible); } }

  public float GravityModifier { get { return GetPowerupEffectValue(PowerupEffect.LowGravity, defaultGravityModifier); } }

  public float XpModifier { get { return GetPowerupEffectValue(PowerupEffect.XpGain, defaultXpModifier); } }

  public float LuckChance { get { return GetPowerupEffectValue(PowerupEffect.Luck, defaultLuckChance); } }

  public bool HasPowerup(PowerupEffect powerupEffect)
  {
    foreach (AbilityEffect effect in GetActiveAbilityEffects(AbilityEffectType.Powerup))
    {
      // Every Powerup-type effect must be an AbilityEffectPowerup, or this cast throws.
      if (((AbilityEffectPowerup)effect).powerupEffect == powerupEffect)
      {
        return true;
      }
    }
    return false;
  }

  float GetPowerupEffectValue(PowerupEffect powerupEffect, float defaultValue)
  {
    float value = defaultValue;
    foreach (AbilityEffect effect in GetActiveAbilityEffects(AbilityEffectType.Powerup))
    {
      AbilityEffectPowerup abilityEffectPowerup = (AbilityEffectPowerup)effect;
      if (abilityEffectPowerup.powerupEffect == powerupEffect) 
      {
        // Effects apply in list order, so order matters. Default 1, then add 0.5 and multiply 2,
        // gives 3, while the reverse order gives 2.5. Other scaling modes leave the value
        // unchanged.
        switch (abilityEffectPowerup.scalingMode)
        {
          case AbilityEffectScalingMode.Add:
            value += effect.value;
            break;
          case AbilityEffectScalingMode.Multiply:
            value *= effect.value;
            break;
        }
      }
    }
    return value;
  }

  public string GetActivePotionName(Element element)
  {
    // Returns the name of the first unexpired potion effect for the element, or an empty string
    // when there is none.
    foreach (AbilityEffect abilityEffect in GetActivePotionAbilityEffects(element))
    {
      return abilityEffect.effectName;
    }
    return string.Empty;
  }

  private IEnumerable<AbilityEffect> GetActiveAbilityEffects(AbilityEffectType abilityEffectType)
  {
    // Lazy query over the live list. Each caller re-evaluates it against the list as it is at that
    // moment.
    return abilityEffects.Where(effect => !effect.Expired && (effect.type == abilityEffectType));
  }

  private IEnumerable<AbilityEffect> GetActivePotionAbilityEffects(Element element)
  {
    return abilityEffects.Where(effect => !effect.Expired && (effect.alchemyPotion && effect.element == element));
  }

  float GetModifierValue(AbilityEffectType abilityEffectType, float defaultValue = 1f, float baseValue = 1f)
  {
    // Start value times each active effect's value. Base 1 with effects 1.2 and 0.5 gives 0.6, and
    // no effects give the start value.
    float modifierValue = defaultValue * baseValue;
    foreach(AbilityEffect abilityEffect in GetActiveAbilityEffects(abilityEffectType))
    {
      modifierValue *= abilityEffect.value;
    }
    return modifierValue;
  }

  int GetStackCount(AbilityEffect abilityEffect)
  {
    int stackCount = 0;
    foreach (AbilityEffect effect in abilityEffects)
    {
      if (effect.Expired) 
      {
        continue;
      }

      // Expired copies are skipped, and the passed effect counts toward the total if it is itself
      // in the list.
      if (effect.IsSame(abilityEffect))
      {
        ++stackCount;
      }
    }

    return stackCount;
  }

  public bool CanUseAbility(bool ignoreSilence) 
  { 
    // Stun and fear always block. Silence blocks unless ignoreSilence is set, and sleep is not
    // checked here.
    return !Stunned && !Feared && (ignoreSilence || !Silenced);
  }

  public bool ShouldLockLookAngle { get { return Stunned || Sleeping; } }
}
