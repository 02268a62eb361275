/// <summary>
/// Looks up plant sprites in two steps. Each PlantBlockSprite is a rarity table tagged with an
/// element, so the element selects the table and the rarity selects the sprite; a miss at either
/// step gives null.
/// </summary>
[System.Serializable]
public class PlantBlockSprite : MaterialBlockSprites
{
    public Element element;
}

[System.Serializable]
public class PlantBlockSprites
{
    public PlantBlockSprite[] sprites;

    public UnityEngine.Sprite GetSprite(Rarity rarity, Element element)
    {
        foreach (var sprite in sprites)
        {
            if (sprite.element == element)
            {
                return sprite.GetSprite(rarity);
            }
        }
        return null;
    }
}
