/*
 * Full-screen notification banner reached through the static Instance; it writes the same text
 * into a panel and into four layered texts inside a mask. Show starts a wipe in, a hold for
 * duration and a wipe out, without waiting for them. WaitForShow runs the same wipe for a caller
 * to yield on. Countdown shows each number with a sound and waits on the animator's Pop trigger
 * before showing the optional final text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Notification : MonoBehaviour {
    public static Notification Instance { get; private set; }
    public AudioClip messageShowSound;
    public AudioClip messageHideSound;
    public AudioClip countdownSound;
    public AudioClip countdownCompleteSound;
    public float duration;
    private Text textPanel;
    private Text textBackLeft;
    private Text textFrontLeft;
    private Text textBackRight;
    private Text textFrontRight;
    private Animator animator;

    private void Awake() {
        Instance = this;
        textPanel = transform.Find("TextPanel").GetComponent<Text>();
        textBackLeft = textPanel.transform.Find("TextMask").Find("TextBackLeft").GetComponent<Text>();
        textFrontLeft = textPanel.transform.Find("TextMask").Find("TextFrontLeft").GetComponent<Text>();
        textBackRight = textPanel.transform.Find("TextMask").Find("TextBackRight").GetComponent<Text>();
        textFrontRight = textPanel.transform.Find("TextMask").Find("TextFrontRight").GetComponent<Text>();
        animator = GetComponent<Animator>();
        // The Pop trigger fires once as soon as the object wakes, before any text is set.
        animator.SetTrigger("Pop");
    }

    public IEnumerator Countdown(int count, string finalText = "") {
        // For example, count 3 shows 3, 2 and 1, each waiting on a Pop trigger; a count of zero or
        // less goes straight to the final text.
        while (count > 0) {
            SetText(count.ToString());
            AudioSourceManager.Instance.PlayOneShot(countdownSound);
            yield return StartCoroutine(animator.WaitForTrigger("Pop"));
            count--;
        }
        // An empty finalText ends the countdown with no wipe and no completion sound.
        if (finalText != string.Empty) {
            Show(finalText);
            AudioSourceManager.Instance.PlayOneShot(countdownCompleteSound);
        }
    }

    public void Show(string text) {
        SetText(text);
        StartCoroutine(Wipe());
    }

    public IEnumerator WaitForShow(string text) {
        SetText(text);
        yield return StartCoroutine(Wipe());
    }

    private void SetText(string text) {
        textPanel.text = text;
        textBackLeft.text = text;
        textFrontLeft.text = text;
        textBackRight.text = text;
        textFrontRight.text = text;
    }

    private IEnumerator Wipe() {
        AudioSourceManager.Instance.PlayOneShot(messageShowSound);
        yield return StartCoroutine(animator.WaitForTrigger("WipeOpen"));
        yield return new WaitForSeconds(duration);
        AudioSourceManager.Instance.PlayOneShot(messageHideSound);
        yield return StartCoroutine(animator.WaitForTrigger("WipeClose"));
    }
}
