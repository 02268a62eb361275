/*
 * Creates coins worth a fixed value of 1 and keeps the single coin sprite in a static field, which
 * is loaded from resources on the first request. The average spawn value reports that same fixed
 * value.
 */
using System.IO;
using UnityEngine;

public static class CoinFactory
{
  static Sprite sprite;

    public static Coin GetCoin()
    {
    Sprite sprite = GetSprite();
    int value = GetValue();
    return new Coin(sprite, value);
    }

  public static Sprite GetSprite()
  {
    if (sprite == null)
    {
      LoadSprite();
    }

    return sprite;
  }

  static int GetValue()
  {
    return 1;
  }

  public static void LoadSprite()
  {
    sprite = Resources.Load<Sprite>(GetSpritePath());
  }

  static string GetSpritePath()
  {
    // Gives the path Coin/Coin2 under a Resources folder.
    return Path.Combine(ItemType.Coin.ToString(), ItemType.Coin.ToString() + "2");
  }

  public static float GetAverageSpawnValue()
  {
    return GetValue();
  }
}
