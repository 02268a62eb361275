/*
 * Simple message window that sets its text and toggles the animator's Open flag, playing an open
 * or close sound each time.
 */
using UnityEngine;

public class Message : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;
    private Animator animator;
    private ShadowText text;

    private void Awake() {
        animator = GetComponent<Animator>();
        text = transform.Find("Window").Find("Text").GetComponent<ShadowText>();
    }

    public void ShowMessage(string message) {
        text.SetText(message);
        animator.SetBool("Open", true);
        AudioSourceManager.Instance.PlayOneShot(openSound);
    }

    /// <summary>
    /// Plays the close sound even if the window is already closed.
    /// </summary>
    public void HideMessage() {
        animator.SetBool("Open", false);
        AudioSourceManager.Instance.PlayOneShot(closeSound);
    }

}
