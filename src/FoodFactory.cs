/*
 * Creates Food items keyed only by rarity: the name is the rarity's food type, the sprite comes
 * from a cache loaded once from Resources, and the ability effect comes from a table filled
 * through SetAbilityEffects. A rarity with no registered effect yields Food with a null effect, so
 * effects need registering before GetFood is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class FoodFactory
{
    private static bool spritesLoaded = false;
    private static Dictionary<Rarity, Sprite> sprites = new Dictionary<Rarity, Sprite>();

    /// <summary>
    /// Each rarity maps to one food type, whose name doubles as the item name and as the text
    /// searched for in sprite names.
    /// </summary>
    private static Dictionary<Rarity, FoodType> rarityFoodType = new Dictionary<Rarity, FoodType>()
    {
        { Rarity.Common,        FoodType.Carrot },
        { Rarity.Good,          FoodType.Apple },
        { Rarity.Rare,          FoodType.Cherry },
        { Rarity.Epic,          FoodType.Cheese },
        { Rarity.Legendary,     FoodType.Chicken },
        { Rarity.Artifact,      FoodType.Pie }
    };

    private static Dictionary<Rarity, AbilityEffect> rarityAbilityEffects = new Dictionary<Rarity, AbilityEffect>();

    public static void SetAbilityEffects(RarityAbilityEffect[] rarityAbilityEffects)
    {
        foreach (RarityAbilityEffect rarityAbilityEffect in rarityAbilityEffects)
        {
            // The first entry for a rarity wins; later duplicates, including those from repeat
            // calls, are skipped.
            if (!FoodFactory.rarityAbilityEffects.ContainsKey(rarityAbilityEffect.rarity))
            {
                FoodFactory.rarityAbilityEffects.Add(rarityAbilityEffect.rarity, rarityAbilityEffect.abilityEffect);
            }
        }
    }

    public static Food GetFood(Rarity rarity)
    {
        Sprite sprite = GetSprite(rarity);
        string name = GetName(rarity);
        AbilityEffect abilityEffect = GetAbilityEffect(rarity);

        return new Food(sprite, name, rarity, abilityEffect);
    }

    public static Sprite GetSprite(Rarity rarity)
    {
        LoadSprites();
        // The indexer throws KeyNotFoundException when no loaded sprite matched this rarity's food
        // type.
        return sprites[rarity];
    }

    private static string GetName(Rarity rarity)
    {
        return rarityFoodType[rarity].ToString();
    }

    private static AbilityEffect GetAbilityEffect(Rarity rarity)
    {
        if (!rarityAbilityEffects.ContainsKey(rarity))
        {
            return null;
        }

        return rarityAbilityEffects[rarity];
    }

    public static void LoadSprites()
    {
        if (!spritesLoaded)
        {
            Sprite[] itemSprites = Resources.LoadAll<Sprite>(ItemType.Food.ToString());

            foreach (Sprite itemSprite in itemSprites)
            {
                foreach (KeyValuePair<Rarity, FoodType> rarityFoodTypePair in rarityFoodType)
                {
                    // Matches by substring against the lowercase food name, so a sprite named
                    // food_cherry maps to Rare; break assigns each sprite to at most one rarity.
                    if (itemSprite.name.Contains(rarityFoodTypePair.Value.ToString().ToLower()))
                    {
                        sprites.Add(rarityFoodTypePair.Key, itemSprite);
                        break;
                    }
                }
            }

            spritesLoaded = true;
        }
    }
}
