/*
 * Extension methods that map each potion rank to its display numeral, to the rank below it and to
 * an item rarity. Each method handles the five named ranks explicitly and falls back to a fixed
 * value for any other value of the enum.
 */
using UnityEngine;
using UnityEngine.UI;

public static class AlchemyPotionRankExtentionMethods {

    public static string GetRomanNumeralString(this AlchemyPotionRank rank) {
        switch (rank) {
            case AlchemyPotionRank.Rank1:
                return "I";
            case AlchemyPotionRank.Rank2:
                return "II";
            case AlchemyPotionRank.Rank3:
                return "III";
            case AlchemyPotionRank.Rank4:
                return "IV";
            case AlchemyPotionRank.Rank5:
                return "V";
            default:
                // Values outside the five ranks, such as an integer cast to the enum, get this
                // placeholder text.
                return "No string defined";
        }
    }

    public static AlchemyPotionRank PreviousRank(this AlchemyPotionRank rank) {
        switch (rank) {
            case AlchemyPotionRank.Rank1:
                // The lowest rank has no predecessor, so it maps to itself; for example, Rank3
                // steps to Rank2, then to Rank1, then stays at Rank1.
                return AlchemyPotionRank.Rank1;
            case AlchemyPotionRank.Rank2:
                return AlchemyPotionRank.Rank1;
            case AlchemyPotionRank.Rank3:
                return AlchemyPotionRank.Rank2;
            case AlchemyPotionRank.Rank4:
                return AlchemyPotionRank.Rank3;
            case AlchemyPotionRank.Rank5:
                return AlchemyPotionRank.Rank4;
            default:
                return AlchemyPotionRank.Rank1;
        }
    }

    public static Rarity ToRarity(this AlchemyPotionRank rank) {
        switch (rank) {
            case AlchemyPotionRank.Rank1:
                return Rarity.Good;
            case AlchemyPotionRank.Rank2:
                return Rarity.Rare;
            case AlchemyPotionRank.Rank3:
                return Rarity.Epic;
            case AlchemyPotionRank.Rank4:
                return Rarity.Legendary;
            case AlchemyPotionRank.Rank5:
                return Rarity.Artifact;
            default:
                // Unnamed rank values fall back to Common instead of any rank-linked rarity.
                return Rarity.Common;
        }
    }
}
