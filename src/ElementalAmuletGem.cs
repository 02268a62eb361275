/*
 * A gem that can fly to a point under physics. Its Rigidbody2D stays unsimulated except during
 * MoveToPosition. That call sets a target, and FixedUpdate pushes the gem toward it with a
 * constant force each physics step until it is within tolerance; the coroutine then ends and turns
 * simulation off again. The gem shows either its regular sprite or a separate collectable sprite,
 * both chosen by element.
 */
using System.Collections;
using UnityEngine;

public class ElementalAmuletGem : ElementalAmuletObject
{
    public ElementSprite[] gemCollectableSprites;

    private SpriteRenderer gemCollectableSprite;

    private bool moving;
    private float moveSpeed;
    private Vector3 moveTarget;
    private float moveTolerance;

    protected override void Awake()
    {
        base.Awake();

        gemCollectableSprite = transform.Find("GemCollectable").GetComponent<SpriteRenderer>();
        rigidBody2D.simulated = false;
    }

    /// <summary>
    /// The force is added every step, so speed builds until the gem comes within moveTolerance of
    /// the target.
    /// </summary>
    private void FixedUpdate()
    {
        if (moving)
        {
            AddForce(Vector3.Normalize(moveTarget - transform.position) * moveSpeed);

            if (Vector3.Distance(moveTarget, transform.position) < moveTolerance)
            {
                moving = false;
            }
        }
    }

    public void SetSortingOrder(int sortingOrder)
    {
        spriteRenderer.sortingOrder = sortingOrder;
    }

    public IEnumerator MoveToPosition(Vector2 position, float speed, float tolerance)
    {
        moving = true;
        moveSpeed = speed;
        moveTarget = position;
        moveTolerance = tolerance;
        rigidBody2D.simulated = true;

        while (moving)
        {
            yield return null;
        }

        rigidBody2D.simulated = false;
    }

    /// <summary>
    /// True shows the collectable sprite and hides the regular one; false does the reverse.
    /// </summary>
    public void SetCollectableVisible(bool visible = true)
    {
        spriteRenderer.enabled = !visible;
        gemCollectableSprite.enabled = visible;
    }

    public override void SetElement(Element element)
    {
        base.SetElement(element);

        gemCollectableSprite.sprite = GetGemCollectableSprite(element);
    }

    /// <summary>
    /// First matching collectable sprite, or null when the element has none.
    /// </summary>
    private Sprite GetGemCollectableSprite(Element element)
    {
        foreach (ElementSprite elementSprite in gemCollectableSprites)
        {
            if (elementSprite.element == element)
            {
                return elementSprite.sprite;
            }
        }

        return null;
    }
}
