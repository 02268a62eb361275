/*
 * Links one child object per rarity tier to an element and returns the tiers that a given rarity
 * unlocks. WeaponEffectObject wraps one effect prefab with a strength count that starts at 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffect : MonoBehaviour
{
    public Element element;
    List<RarityEffect> effects;

    public void Initialize()
    {
        effects = new List<RarityEffect>();
        Rarity rarity = Rarity.Common;
        // Child order sets the tier: the first child is Common, each next child is one higher, and
        // any children past Legendary stay Legendary.
        foreach(Transform effect in transform)
        {
            effects.Add(new RarityEffect(rarity, effect.gameObject));
            if(rarity < Rarity.Legendary) rarity++;
        }
    }

    /// <summary>
    /// Needs Initialize first; returns every tier at or below the rarity, in child order.
    /// </summary>
    public RarityEffect[] GetEffect(Rarity rarity)
    {
        List<RarityEffect> returnEffects = new List<RarityEffect>();
        foreach(RarityEffect effect in effects)
        {
            if(effect.rarity <= rarity)
            {
                returnEffects.Add(effect);
            }
        }
        return returnEffects.ToArray();
    }
}

[System.Serializable]
public class WeaponEffectObject
{
    public int strength;
    public GameObject effect;

    public WeaponEffectObject(GameObject effect)
    {
        strength = 1;
        this.effect = effect;
    }

    public void IncrementStrength(int amount = 1)
    {
        strength += amount;
    }
}
