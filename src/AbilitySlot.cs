/*
 * Shows one ability slot in the HUD. Each frame it watches its input button, triggers the ability
 * through the player, and draws the cooldown overlay, countdown and glow. SetAbilityIndex and
 * SetAbility are called after Awake; until an ability is set, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitySlot : MonoBehaviour
{
	Image icon;
	Image animatedIcon;
	ShadowText slotText;
	RectTransform cooldownOverlay;
	ShadowText cooldownText;
	Transform cooldownGlow;
	Player player;
	Ability ability;
	Animator animator;
	string buttonName;
	int abilityIndex;
	bool abilityTriggered;

	void Awake()
	{
		var panel = transform.Find("Panel");
		icon = panel.Find("Icon").GetComponent<Image>();
		animatedIcon = panel.Find("AnimatedIcon").GetComponent<Image>();
		slotText = panel.Find("SlotText").GetComponent<ShadowText>();
		cooldownOverlay = panel.Find("CooldownOverlay").GetComponent<RectTransform>();
		cooldownText = panel.Find("CooldownText").GetComponent<ShadowText>();
		cooldownGlow = panel.Find("CooldownGlow");
		player = FindObjectOfType<Player>();
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (ability != null)
		{
			if (Input.GetButtonDown(buttonName))
			{
				Debug.Log($"Ability slot {abilityIndex} pressed");
				TryTriggerAbility();
			}

			// The overlay's height is its width times the cooldown percent, so a 64-wide overlay
			// at 0.5 is 32 tall.
			cooldownOverlay.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cooldownOverlay.rect.width * ability.cooldown.Percent);
			// The remaining time is rounded up, so 2.1 seconds shows "3".
			cooldownText.SetText(ability.cooldown.IsRunning ? Mathf.CeilToInt(ability.cooldown.CurrentDuration).ToString() : string.Empty);
			cooldownGlow.gameObject.SetActive(ability.cooldown.IsRunning);
			// The flag remembers that a cooldown was running, so "Ready" fires once, on the frame
			// it ends.
			if (ability.cooldown.IsRunning)
			{
				abilityTriggered = true;
			}
			else if (abilityTriggered)
			{
				abilityTriggered = false;
				animator.SetTrigger("Ready");
			}

			animator.SetBool("Silenced", player.effects.Silenced);
		}
	}

	public void SetAbilityIndex(int abilityIndex)
	{
		this.abilityIndex = abilityIndex;
		slotText.SetText(abilityIndex.ToString());
		// Index 1 reads "Ability1"; Unity's Input.GetButtonDown throws if that button is not set
		// up in the input settings.
		buttonName = $"Ability{abilityIndex}";
	}

	public void SetAbility(Ability ability)
	{
		// A null ability is ignored, so the slot keeps its previous one.
		if (ability != null)
		{
			this.ability = ability;
			icon.sprite = ability.icon;
			animatedIcon.sprite = ability.icon;
		}
	}

	public void TryTriggerAbility()
	{
		// While time is paused (timeScale 0), presses do nothing, not even the not-ready warning.
		if (Time.timeScale != 0)
		{
			if (ability != null && ability.IsReady)
			{
				StartCoroutine(player.TryUseAbility(ability, 0f));
				animator.SetTrigger("Trigger");
			}
			else
			{
				animator.SetTrigger("NotReady");
				Warning.Instance.ShowMessage(WarningType.AbilityNotReady);
			}
		}
	}
}
