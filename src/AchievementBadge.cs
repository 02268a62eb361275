/*
 * A single on-screen achievement popup that counts down its own lifetime, then waits on the
 * animator's Close trigger before destroying itself. Awake finds its child components by fixed
 * hierarchy paths and copies the inspector duration into the countdown. The owner fills in the
 * icon and message after instantiation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AchievementBadge : MonoBehaviour {
    public float duration;
    public Achievement Achievement { get; set; }
    private ShadowText message;
    private Transform iconPanel;
    private Animator animator;
    private bool closing;
    private float currentDuration;

    private void Awake() {
        message = transform.Find("Window").Find("MessagePanel").Find("MessageText").GetComponent<ShadowText>();
        iconPanel = transform.Find("Window").Find("IconShadow").Find("IconPanel");
        animator = GetComponent<Animator>();
        currentDuration = duration;
    }

    private void Update() {
        // The closing flag stops Close from being started again on every later frame while the
        // close animation runs.
        if (closing == false) {
            currentDuration -= Time.deltaTime;
            if (currentDuration <= 0) {
                StartCoroutine(Close());
            }
        }
    }

    public void SetIcon(GameObject icon) {
        if (icon != null) {
            Instantiate(icon, iconPanel);
        }
    }

    public void SetMessage(string message) {
        this.message.SetText(message);
    }

    private IEnumerator Close() {
        closing = true;
        yield return animator.WaitForTrigger("Close");
        Destroy(gameObject);
    }
    
}
