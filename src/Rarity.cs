/*
 * Defines the six rarities in ascending order, small serializable pairings of a rarity with a
 * level, sprite, color, effect or ability effect, and extension methods that turn a rarity into
 * numbers and colors. Calculations use the enum ordinal 0 to 5, with Common lifted to 0.5 in
 * GetValue so that GetPercent never reaches zero. MinLevel gates rarities by level, and Clamp
 * lowers a rarity until its level requirement is met.
 */
using System;
using UnityEngine;

public enum Rarity {
    Common, Good, Rare, Epic, Legendary, Artifact
}

[Serializable]
public class RarityLevel {
    public Rarity rarity;
    public int level;
}

[Serializable]
public class RaritySprite {
    public Rarity rarity;
    public Sprite sprite;
}

[Serializable]
public class RarityColor {
    public Rarity rarity;
    public Color color;
}

[Serializable]
public class RarityEffect {
    public Rarity rarity;
    public GameObject effect;

    public RarityEffect(Rarity rarity, GameObject effect) {
        this.rarity = rarity;
        this.effect = effect;
    }
}

[Serializable]
public class RarityAbilityEffect {
    public Rarity rarity;
    public AbilityEffect abilityEffect;

    public RarityAbilityEffect(Rarity rarity, AbilityEffect abilityEffect) {
        this.rarity = rarity;
        this.abilityEffect = abilityEffect;
    }
}

public static class RarityExtensionMethods {
    public const Rarity minRarity = Rarity.Common;
    public const Rarity maxRarity = Rarity.Artifact;

    private const float minRarityValue = 0.5f;
    private static readonly Color commonColor = new Color(0.7f, 0.7f, 0.7f);
    private static readonly Color goodColor = new Color(0.117f, 1f, 0f);
    private static readonly Color rareColor = new Color(0f, 0.439f, 0.866f);
    private static readonly Color epicColor = new Color(0.639f, 0.207f, 0.933f);
    private static readonly Color legendaryColor = new Color(1f, 0.5f, 0f);
    private static readonly Color artifactColor = new Color(1f, 0f, 0f);

    public static float GetValue(this Rarity rarity) {
        return rarity > 0 ? (int)rarity : minRarityValue;
    }

    /// <summary>
    /// Value over Artifact's 5: Common 0.1, Good 0.2, Rare 0.4, Epic 0.6, Legendary 0.8, Artifact
    /// 1.
    /// </summary>
    public static float GetPercent(this Rarity rarity) {
        return rarity.GetValue() / Rarity.Artifact.GetValue();
    }

    /// <summary>
    /// Uses raw ordinals rather than GetValue: 1 + (rarity - other)/5. For example, Legendary
    /// against Good gives 1.6, and Common against Artifact gives 0.
    /// </summary>
    public static float GetDifferenceScalar(this Rarity rarity, Rarity otherRarity) {
        return 1f + ((int)rarity - (int)otherRarity) / Rarity.Artifact.GetValue();
    }

    public static int MinLevel(this Rarity rarity) {
        switch (rarity) {
            case Rarity.Common:
                return 1;
            case Rarity.Good:
                return 1;
            case Rarity.Rare:
                return 5;
            case Rarity.Epic:
                return 10;
            case Rarity.Legendary:
                return 15;
            case Rarity.Artifact:
                return 20;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Steps down until the minimum level fits or Common is reached. For example, Epic at level 7
    /// drops past Epic (10) to Rare (5).
    /// </summary>
    public static Rarity Clamp(this Rarity rarity, int level) {
        while (rarity > minRarity && rarity.MinLevel() > level) {
            rarity--;
        }
        return rarity;
    }

    public static Color ToColor(this Rarity rarity, float alpha) {
        // Values outside the six rarities keep the common color, and alpha is applied in every
        // case.
        Color color = commonColor;
        switch (rarity) {
            case Rarity.Common:
                color = commonColor;
                break;
            case Rarity.Good:
                color = goodColor;
                break;
            case Rarity.Rare:
                color = rareColor;
                break;
            case Rarity.Epic:
                color = epicColor;
                break;
            case Rarity.Legendary:
                color = legendaryColor;
                break;
            case Rarity.Artifact:
                color = artifactColor;
                break;
        }
        color.a = alpha;
        return color;
    }
}
