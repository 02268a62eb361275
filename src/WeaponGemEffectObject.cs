/*
 * Collects the effects of the gems set in a weapon: ability effects per element, and weapon
 * effects per element and rarity tier. Adding the same element or tier again raises the existing
 * entry instead of adding a new one.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class WeaponGemEffectObject
{
    Dictionary<Element, AbilityEffectObject> abilityEffects;
    Dictionary<Element, Dictionary<Rarity, WeaponEffectObject>> weaponEffects;

    public WeaponGemEffectObject()
    {
        abilityEffects = new Dictionary<Element, AbilityEffectObject>();
        weaponEffects = new Dictionary<Element, Dictionary<Rarity, WeaponEffectObject>>();
    }

    public List<AbilityEffectObject> GetAbilityEffects()
    {
        return abilityEffects.Values.ToList();
    }

    public WeaponEffectObject[] GetWeaponEffects()
    {
        List<WeaponEffectObject> returnList = new List<WeaponEffectObject>();
        foreach(Dictionary<Rarity, WeaponEffectObject> dictionary in weaponEffects.Values)
        {
            returnList.AddRange(dictionary.Values);
        }
        return returnList.ToArray();
    }

    public void AddAbilityEffect(Gem gem, AbilityEffect abilityEffect)
    {
        if(!abilityEffects.ContainsKey(gem.element))
        {
            abilityEffects.Add(gem.element, new AbilityEffectObject(abilityEffect, gem.GetWeaponAbilityEffectChance()));
        }
        else
        {
            // Only the chance grows; the abilityEffect passed with a later gem of the same element
            // is not used.
            abilityEffects[gem.element].chance += gem.GetWeaponAbilityEffectChance();
        }
    }

    public void AddWeaponEffect(Gem gem, WeaponEffect weaponEffect)
    {
        // Entries are keyed by the weapon effect's element, not the gem's. Two Rare gems each add
        // every tier up to Rare, and the second gem raises the strength of each of those tiers to
        // 2.
        foreach(RarityEffect effect in weaponEffect.GetEffect(gem.rarity))
        {
            if(!weaponEffects.ContainsKey(weaponEffect.element))
            {
                weaponEffects.Add(weaponEffect.element, new Dictionary<Rarity, WeaponEffectObject>());
            }
            if(!weaponEffects[weaponEffect.element].ContainsKey(effect.rarity))
            {
                weaponEffects[weaponEffect.element].Add(effect.rarity, new WeaponEffectObject(effect.effect));
            }
            else
            {
                weaponEffects[weaponEffect.element][effect.rarity].IncrementStrength();
            }
        }
    }
}
