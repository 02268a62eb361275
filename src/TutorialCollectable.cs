/*
 * Base class for tutorial pickups that each unlock a piece of UI. For a new game, Awake hides the
 * UI component. Walking in plays the collect effects, waits for the player's pickup interaction,
 * reveals the UI, shows optional Wispy dialog, returns input and removes the pickup. Subclasses
 * supply only how to find and show their UI component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TutorialCollectable : MonoBehaviour
{
    public AudioClip collectSound;

    public string[] dialogMessages;

    private SpriteRenderer spriteRenderer;
    private Animator animator;

    /// <summary>
    /// Set at the start of Collect, so trigger entries during the sequence start no second
    /// collection.
    /// </summary>
    private bool collected;

    protected abstract void FindUiComponent();
    protected abstract void SetUiComponentVisible(bool visible = true);

    private void Awake()
    {
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        FindUiComponent();

        if (MemoryCard.LoadedCharacter != null && MemoryCard.LoadedCharacter.newGame)
        {
            SetUiComponentVisible(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collected && Player.IsMyCollider(collision))
        {
            StartCoroutine(Collect(collision.transform.GetComponent<Player>()));
        }
    }

    private IEnumerator Collect(Player player)
    {
        collected = true;
        animator.SetTrigger("Collect");

        AudioSourceManager.Instance.PlaySound(collectSound, transform.position, 0.5f);

        yield return StartCoroutine(player.InteractWithCollectable(spriteRenderer.sprite, false));

        SetUiComponentVisible(true);

        // An empty message array skips the dialog.
        if (dialogMessages.Length > 0)
        {
            yield return Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy, dialogMessages);
        }

        player.ReceiveInput(true);

        Destroy();
    }

    /// <summary>
    /// Shares its name with Object.Destroy; the call without arguments resolves here and destroys
    /// the whole pickup GameObject.
    /// </summary>
    private void Destroy()
    {
        Destroy(gameObject);
    }
}
