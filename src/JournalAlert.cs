/*
 * An on-screen discovery alert that shows an item's icon and plays an open sound when it starts.
 * When the item it watches reaches Discovered, it plays a close sound, waits on the animator's
 * Close trigger coroutine and then destroys its own game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JournalAlert : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;
    private Image iconImage;
    private Animator animator;
    private const float soundVolume = 0.66f;

    private void Awake()
    {
        iconImage = transform.Find("IconImage").GetComponent<Image>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        AudioSourceManager.Instance.PlayOneShot(openSound, soundVolume);
    }

    public void SetIconImage(Sprite sprite)
    {
        iconImage.sprite = sprite;
    }

    public void JournalCategoryItemStateChanged(JournalCategoryItemState state)
    {
        // NewDiscovery and Undiscovered changes leave the alert on screen.
        if (state == JournalCategoryItemState.Discovered)
        {
            StartCoroutine(CloseAndDestroy());
        }
    }

    private IEnumerator CloseAndDestroy()
    {
        AudioSourceManager.Instance.PlayOneShot(closeSound, soundVolume);
        yield return StartCoroutine(animator.WaitForTrigger("Close", 0, 0.1f, 2));
        Destroy(gameObject);
    }
}
