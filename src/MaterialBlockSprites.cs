/// <summary>
/// Finds the sprite for a rarity by scanning the array; the first matching entry wins, and no match
/// gives null.
/// </summary>
[System.Serializable]
public class MaterialBlockSprites
{
    public RaritySprite[] sprites;

    public UnityEngine.Sprite GetSprite(Rarity rarity)
    {
        foreach (var sprite in sprites)
        {
            if (sprite.rarity == rarity)
            {
                return sprite.sprite;
            }
        }
        return null;
    }
}
