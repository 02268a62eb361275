/*
 * Serializable potion definition whose effect differs per rank; the effect is looked up by a
 * linear scan of its rank-to-effect entries.
 */
using UnityEngine;

[System.Serializable]
public class AlchemyPotion {
    public string name;
    public Sprite icon;
    public Element element;
    public AlchemyPotionRankAbilityEffect[] rankAbilityEffects;

    public AbilityEffect GetAbilityEffect(AlchemyPotionRank alchemyPotionRank) {
        if (rankAbilityEffects != null) {
            foreach (AlchemyPotionRankAbilityEffect rankAbilityEffect in rankAbilityEffects) {
                if (rankAbilityEffect.alchemyPotionRank == alchemyPotionRank) {
                    return rankAbilityEffect.abilityEffect;
                }
            }
        }
        // Returns null both when no entries are set and when no entry matches the rank.
        return null;
    }

}
