/*
 * Shows a damage stage by picking a sprite from the array according to a damage fraction.
 */
using UnityEngine;

public class BlockDamage : MonoBehaviour
{
    public Sprite[] sprites;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetDamage(float percent)
    {
        percent = Mathf.Clamp(percent, 0, 1);
        // The cast truncates, so 0.6 with 4 sprites gives index 1; only 1.0 reaches the last
        // sprite.
        int unit = (int)((sprites.Length - 1) * percent);
        if (unit >= 0 && unit < sprites.Length)
        {
            spriteRenderer.sprite = sprites[unit];
        }
    }
}
