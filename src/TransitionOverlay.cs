/*
 * Drives a scene-wide transition overlay through its Animator, and Awake registers the latest
 * instance as Instance. SetVisible fires an open or close trigger only when visibility actually
 * changes. ShowMessage sets the message text, then yields on WaitForBool with the show flag for
 * animation layer 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransitionOverlay : MonoBehaviour
{
    public static TransitionOverlay Instance { get; private set; }

    // references
    private ShadowText message;
    private Animator animator;

    // state
    private bool visible;

    // constants
    private const int messageAnimationLayer = 1;

    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
        message = transform.Find("Message").GetComponent<ShadowText>();
    }

    public IEnumerator SetVisible(bool visible = true, bool instant = false)
    {
        // already visible, nothing to do
        if (this.visible != visible)
        {
            // progress with visibility change
            this.visible = visible;

            // instant only affects opening; closing always uses the Close trigger.
            yield return StartCoroutine(animator.WaitForTrigger(visible ? (instant ? "OpenInstant" : "Open") : "Close"));
        }
    }

    public IEnumerator ShowMessage(bool show = true, string message = null)
    {
        // using init setup here
        if (message != null)
        {
            this.message.gameObject.SetActive(true);
            this.message.SetText(message);
            this.message.gameObject.SetActive(false);
        }

        yield return StartCoroutine(animator.WaitForBool("ShowMessage", "HideMessage", show, messageAnimationLayer));
    }

}
