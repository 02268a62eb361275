/*
 * Tracks which ranks of one named potion have been learned, and reports the learned share over all
 * ranks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AlchemyPotionStatus {
    public string potionName;
    /// <summary>
    /// Stays null until the first LearnRank, and every reader treats null as nothing learned.
    /// </summary>
    public Dictionary<AlchemyPotionRank, bool> ranksLearned;

    public AlchemyPotionStatus(string potionName) {
        this.potionName = potionName;
    }

    public void LearnRank(AlchemyPotionRank alchemyPotionRank) {
        if (ranksLearned == null) {
            ranksLearned = new Dictionary<AlchemyPotionRank, bool>();
        }
        if (ranksLearned.ContainsKey(alchemyPotionRank)) {
            ranksLearned[alchemyPotionRank] = true;
        } else {
            ranksLearned.Add(alchemyPotionRank, true);
        }
    }

    public bool HasLearnedRank(AlchemyPotionRank alchemyPotionRank) {
        return ranksLearned != null
            && ranksLearned.ContainsKey(alchemyPotionRank)
            && ranksLearned[alchemyPotionRank];
    }

    public float GetLearnedPercent() {
        int totalCount = 0;
        int learnedCount = 0;
        if (ranksLearned != null) {
            foreach (AlchemyPotionRank alchemyPotionRank in Enum.GetValues(typeof(AlchemyPotionRank))) {
                // totalCount counts every defined rank, not only those in the dictionary; if the
                // enum holds five ranks and two are learned, the result is 2 / 5 = 0.4.
                totalCount += 1;
                if (ranksLearned.ContainsKey(alchemyPotionRank) && ranksLearned[alchemyPotionRank]) {
                    learnedCount += 1;
                }
            }
        }
        // A null dictionary leaves both counts at zero, which gives 0.
        return ((totalCount > 0) ? ((float) learnedCount / (float) totalCount) : 0f);
    }

}
