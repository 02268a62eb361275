/// <summary>
/// Finds the sprite for an element by scanning the array; the first matching entry wins, and no
/// match gives null.
/// </summary>
[System.Serializable]
public class GemBlockSprites
{
    public ElementSprite[] sprites;

    public UnityEngine.Sprite GetSprite(Element element)
    {
        foreach (var sprite in sprites)
        {
            if (sprite.element == element)
            {
                return sprite.sprite;
            }
        }
        return null;
    }
}
