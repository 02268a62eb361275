/*
 * Pairs an effect with the probability that it applies. ShouldApply draws a fresh random number on
 * every read, so two reads can disagree; with a chance of 0.25, about one read in four is true.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityEffectObject {
    public AbilityEffect abilityEffect;
    public float chance;

    public AbilityEffectObject(AbilityEffect abilityEffect, float chance = 1f) {
        this.abilityEffect = abilityEffect;
        this.chance = chance;
    }

    public bool ShouldApply {
        get {
            return (UnityEngine.Random.value < chance);
        }
    }

    public bool IgnoresDeath {
        get {
            return abilityEffect.type.IgnoresDeath();
        }
    }

}
