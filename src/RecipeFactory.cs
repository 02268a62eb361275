/*
 * Builds Recipe items from a recipe type, with per-type name, rarity and value tables falling back
 * to the enum name, Common and 1. Sprites load once from the Recipe resources folder, and
 * GetSprite loads them on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RecipeFactory
{
	private static bool spritesLoaded;
	private static Dictionary<RecipeType, Sprite> sprites = new Dictionary<RecipeType, Sprite>();
	private static Dictionary<RecipeType, string> recipeTypeName = new Dictionary<RecipeType, string>
	{
		{
			RecipeType.Alchemy,
			"Alchemy Recipe Fragment"
		}
	};
	private static Dictionary<RecipeType, Rarity> recipeTypeRarity = new Dictionary<RecipeType, Rarity>
	{
		{
			RecipeType.Alchemy,
			Rarity.Good
		}
	};
	/// <summary>
	/// Initialized from alchemyRecipeValue; a const is fixed at compile time, so declaring it after
	/// this field is fine.
	/// </summary>
	private static Dictionary<RecipeType, int> recipeTypeValue = new Dictionary<RecipeType, int>
	{
		{
			RecipeType.Alchemy,
			alchemyRecipeValue
		}
	};
	private const int alchemyRecipeValue = 25;

	public static Recipe GetRecipe(RecipeType recipeType)
	{
		Sprite sprite = GetSprite(recipeType);
		string name = GetName(recipeType);
		Rarity rarity = GetRarity(recipeType);
		int value = GetValue(recipeType);
		return new Recipe(sprite, name, rarity, value, recipeType);
	}

	public static Sprite GetSprite(RecipeType recipeType)
	{
		LoadSprites();
		// Throws KeyNotFoundException when no loaded sprite name contained the type's lowercase
		// name.
		return sprites[recipeType];
	}

	private static string GetName(RecipeType recipeType)
	{
		if (recipeTypeName.ContainsKey(recipeType))
		{
			return recipeTypeName[recipeType];
		}
		return recipeType.ToString();
	}

	private static Rarity GetRarity(RecipeType recipeType)
	{
		if (recipeTypeRarity.ContainsKey(recipeType))
		{
			return recipeTypeRarity[recipeType];
		}
		return Rarity.Common;
	}

	private static int GetValue(RecipeType recipeType)
	{
		if (recipeTypeValue.ContainsKey(recipeType))
		{
			return recipeTypeValue[recipeType];
		}
		return 1;
	}

	public static void LoadSprites()
	{
		if (!spritesLoaded)
		{
			foreach (Sprite sprite in Resources.LoadAll<Sprite>(ItemType.Recipe.ToString()))
			{
				foreach (RecipeType recipeType in global::System.Enum.GetValues(typeof(RecipeType)))
				{
					// Case-sensitive match on the lowercased type name, so sprite names must hold
					// it in lowercase; a second sprite matching the same type makes Add throw.
					if (sprite.name.Contains(recipeType.ToString().ToLower()))
					{
						sprites.Add(recipeType, sprite);
						break;
					}
				}
			}
			spritesLoaded = true;
		}
	}

	public static int GetAverageSpawnValue()
	{
		return alchemyRecipeValue;
	}
}
