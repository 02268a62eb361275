/*
 * A recipe item identified by its recipe type, with its sprite restored from RecipeFactory by that
 * type. It stacks only with recipes of the same type, once the base stack rules pass.
 */
using System;

[System.Serializable]
public class Recipe : Item {
    public RecipeType recipeType;

    public Recipe(UnityEngine.Sprite sprite, string name, Rarity rarity, int value, RecipeType recipeType) :
                        base(sprite, name, ItemType.Recipe, rarity, value) {
        this.recipeType = recipeType;
    }

    public override bool CanStack(Item item, bool ignoreStackCount = false) {
        if (base.CanStack(item, ignoreStackCount) && item.itemType == ItemType.Recipe) {
            Recipe recipe = (Recipe)item;
            return recipe != null && recipe.recipeType == recipeType;
        }
        return false;
    }

    public override void LoadSprite() {
        sprite = RecipeFactory.GetSprite(recipeType);
    }

    public override string GetTooltipDetails() {
        return "Learn new potion recipes at the alchemy table";
    }
}
