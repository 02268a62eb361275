/*
 * Base for objects the player picks up in the amulet scene. The first player collision starts
 * Collect, which hides the sprite, particles, light and collider. It then spawns the element's
 * collect effect and sound and waits for the player's pickup interaction. Finally it calls every
 * registered OnCollected handler and destroys the object. SetElement must run before pickup so the
 * collect effect is known.
 */
using System.Collections;
using UnityEngine;

public abstract class ElementalAmuletCollectable : ElementalAmuletObject
{
    public AudioClip collectSound;

    private CircleCollider2D circleCollider2D;
    private ElementalAmuletOnCollected onCollected;
    private GameObject collectEffect;

    /// <summary>
    /// Set on the first collision, so later hits during the pickup coroutine start no second one.
    /// </summary>
    private bool collected;

    protected override void Awake()
    {
        base.Awake();

        circleCollider2D = GetComponent<CircleCollider2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collected && Player.IsMyCollision(collision))
        {
            StartCoroutine(Collect(collision.transform.GetComponent<Player>()));
        }
    }

    private IEnumerator Collect(Player player)
    {
        collected = true;

        spriteRenderer.enabled = false;
        particles.gameObject.SetActive(false);
        pointLight.enabled = false;
        circleCollider2D.enabled = false;

        Instantiate(collectEffect, transform.position, Quaternion.identity);

        AudioSourceManager.Instance.PlaySound(collectSound, transform.position);

        // The sprite stays assigned after its renderer is disabled, so the player's interaction
        // can still use it.
        yield return StartCoroutine(player.InteractWithCollectable(spriteRenderer.sprite, true));

        if (onCollected != null)
        {
            onCollected(this);
        }

        Destroy(gameObject);
    }

    public void OnCollected(ElementalAmuletOnCollected onCollected)
    {
        // Handlers accumulate with +=, so registering twice runs both.
        this.onCollected += onCollected;
    }

    public override void SetElement(Element element)
    {
        base.SetElement(element);

        collectEffect = GetParameters(element).collectEffect;
    }
}
