using UnityEngine;

/// <summary>
/// A character's health bar, with an icon in the child "AbilityEffectIcons" for each ability effect
/// on the character.
/// </summary>
public class HealthBar : ProgressBar
{
    public AbilityEffectIcon abilityEffectIcon;

    private Transform abilityEffectIcons;

    protected override void Awake()
    {
        base.Awake();
        abilityEffectIcons = transform.Find("AbilityEffectIcons");
    }

    public void AddAbilityEffectIcon(AbilityEffect abilityEffect)
    {
        // The icon follows the effect from here on and destroys itself once the effect expires.
        AbilityEffectIcon icon = Instantiate(abilityEffectIcon, abilityEffectIcons);
        icon.SetAbilityEffect(abilityEffect);
    }
}
