/*
 * Shows an AbilityEffect's progress as a UI icon. SetAbilityEffect has to run after Awake, because
 * it fills the images that Awake looks up. It also has to run before the first Update, because
 * Update reads the effect every frame. Each frame the cooldown mask's height is set from the
 * effect's Percent, a restart fires the "Restart" animation trigger once, and expiry plays the
 * "Close" animation before the icon destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityEffectIcon : MonoBehaviour {

    private AbilityEffect abilityEffect;

    private Image backgroundIcon;
    private Image foregroundIcon;
    private RectTransform cooldownMask;
    private Animator animator;

    private bool destroying;

    private void Awake() {
        backgroundIcon = transform.Find("BackgroundIcon").GetComponent<Image>();
        foregroundIcon = transform.Find("CooldownMask").Find("ForegroundIcon").GetComponent<Image>();
        cooldownMask = transform.Find("CooldownMask").GetComponent<RectTransform>();
        animator = GetComponent<Animator>();
    }

    private void Update() {
        // Example: with an icon rect 100 high and a Percent of 0.4, the mask becomes 40 high.
        cooldownMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetComponent<RectTransform>().rect.height * abilityEffect.Percent);
        if (abilityEffect.Restarted) {
            animator.SetTrigger("Restart");
            // Clearing the flag makes the trigger fire once per restart instead of every frame.
            abilityEffect.Restarted = false;
        }
        if (abilityEffect.Expired && !destroying) {
            // The flag stops later frames from starting a second close coroutine while the
            // animation plays.
            destroying = true;
            StartCoroutine(BeginDestroy());
        }
        if (abilityEffect == null) {
            Destroy(gameObject);
        }
    }

    public void SetAbilityEffect(AbilityEffect abilityEffect) {
        this.abilityEffect = abilityEffect;
        backgroundIcon.sprite = abilityEffect.icon;
        foregroundIcon.sprite = abilityEffect.icon;
    }

    private IEnumerator BeginDestroy() {
        yield return StartCoroutine(animator.WaitForTrigger("Close"));
        Destroy(gameObject);
    }

}
