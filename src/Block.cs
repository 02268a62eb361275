/*
 * Base behaviour for a single map tile: Awake caches the sprite renderer and collider, optionally
 * randomizes flips and rotation, and Impact reacts to hits with a sound and effects. Subclasses
 * hook in through the virtual Awake, Impact, Destroy, SetRotation and GetSpriteRenderer.
 * GetSpriteRenderer runs before the random flip, so a subclass's renderer is the one that gets
 * flipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public BlockType blockType;
    public GameObject impactEffect;
    public RandomAudioClipCollection impactSound;
    public BlockDestroyedEventHandler onDestroy;
    public bool flipX;
    public bool flipY;
    public bool rotate;

    protected SpriteRenderer spriteRenderer;
    protected BoxCollider2D boxCollider2D;

    protected virtual void Awake()
    {
        spriteRenderer = GetSpriteRenderer();
        boxCollider2D = GetComponent<BoxCollider2D>();
        RotateRandomly();
    }

    public virtual void Impact(int amount)
    {
        if (impactSound != null)
        {
            AudioSourceManager.Instance.PlaySound(impactSound.GetAudioClip(), transform.position);
        }

        if (impactEffect != null)
        {
            // One effect instance per damage point, so a hit of 3 spawns three effects.
            for (var i = 0; i < amount; i++)
            {
                Instantiate(impactEffect, transform.position, Quaternion.identity);
            }
        }
    }

    public virtual void Destroy()
    {
        if (onDestroy != null)
        {
            onDestroy(transform.position);
        }

        // The argument selects UnityEngine.Object.Destroy rather than this parameterless method,
        // so this removes the GameObject after listeners have received the position.
        Destroy(gameObject);
    }

    public void SetSize(Vector2 size)
    {
        transform.localScale = new Vector3(size.x, size.y, 1);
    }

    /// <summary>
    /// Treats localScale.y as the block's height, which matches SetSize; a block at y 5 with scale
    /// 2 has its bottom at 4.
    /// </summary>
    public float BottomPosition
    {
        get
        {
            return transform.position.y - (transform.localScale.y / 2);
        }
    }

    private void RotateRandomly()
    {
        if (spriteRenderer != null)
        {
            // Each axis flips only when its flag is set, and then with a one-in-two chance.
            spriteRenderer.flipX = flipX && Random.value < 0.5;
            spriteRenderer.flipY = flipY && Random.value < 0.5;
            if (rotate)
            {
                SetRotation(EnumHelper.RandomValue(new List<Direction>() { Direction.None }));
            }
        }
    }

    public virtual void SetRotation(Direction direction)
    {
        var angle = direction.GetNormalAngle();
        transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    protected virtual SpriteRenderer GetSpriteRenderer()
    {
        return GetComponent<SpriteRenderer>();
    }

    public Sprite Sprite
    {
        get
        {
            return spriteRenderer.sprite;
        }
    }

    public void SetBoxCollider2DEnabled(bool enabled = true)
    {
        boxCollider2D.enabled = enabled;
    }
}
