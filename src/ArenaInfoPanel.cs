/*
 * Arena value panel that mirrors its value into a second, animated text. When the value changes,
 * it plays a pop animation and pop sound for values at or below popBelow, or a plain set sound
 * otherwise. An optional extra animator trigger, named in the inspector, also fires on each
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ArenaInfoPanel : ArenaText {
    public int popBelow;
    public AudioClip popSound;
    public AudioClip setSound;
    public string changeAnimationName;
    private Text animatedText;
    private const float soundVolume = 0.8f;

    protected override void Awake() {
        base.Awake();
        animatedText = valueText.transform.Find("AnimatedValueText").GetComponent<Text>();
    }

    public override void SetValue(int value, System.Func<int, string> stringFormatter = null) {
        // Equal values are ignored, so repeated calls with the same number play no sound or
        // animation.
        if (value != this.value) {
            this.value = value;
            SetValueText(stringFormatter != null ? stringFormatter(value) : value.ToString());
            // For example, with popBelow at 3, setting 2 triggers the pop and its sound, while
            // setting 5 plays only the set sound.
            if (value <= popBelow) {
                animator.SetTrigger("Pop");
                AudioSourceManager.Instance.PlayOneShot(popSound, soundVolume);
            } else {
                AudioSourceManager.Instance.PlayOneShot(setSound, soundVolume);
            }
            if (changeAnimationName != string.Empty) {
                animator.SetTrigger(changeAnimationName);
            }
        }
    }

    public override IEnumerator WaitForSetValue(int value, System.Func<int, string> stringFormatter = null) {
        SetValue(value, stringFormatter);
        return null;
    }

    protected override void SetValueText(string text) {
        valueText.SetText(text);
        animatedText.text = text;
    }

    protected override ShadowText FindValueText() {
        return transform.Find("RightPanel").Find("ValueText").GetComponent<ShadowText>();
    }

}
