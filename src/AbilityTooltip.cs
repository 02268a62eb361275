/*
 * Fills a tooltip's UI text with an ability's name, type label, cooldown and description, and
 * shows or hides the tooltip. Awake caches the Text components, so SetAbility relies on Awake
 * having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityTooltip : MonoBehaviour
{
    private Text nameText;
    private Text typeText;
    private Text cooldownText;
    private Text descriptionText;

    private void Awake()
    {
        // Type and cooldown texts sit under InfoPanel, while name and description are direct
        // children.
        Transform info = transform.Find("InfoPanel");

        nameText = transform.Find("NameText").GetComponent<Text>();
        typeText = info.Find("TypeText").GetComponent<Text>();
        cooldownText = info.Find("CooldownText").GetComponent<Text>();
        descriptionText = transform.Find("DescriptionText").GetComponent<Text>();
    }

    public void SetVisible(bool visible = true)
    {
        gameObject.SetActive(visible);
    }

    public void SetAbility(Ability ability)
    {
        nameText.text = ability.abilityName;
        typeText.text = GetAbilityTypeString(ability.type);
        // A duration of 2.5 gives "2.5 sec cooldown".
        cooldownText.text = string.Format("{0} sec cooldown", ability.cooldown.duration);
        descriptionText.text = ability.GetDescription();
    }

    string GetAbilityTypeString(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.Self:
                return "Self";
            case AbilityType.AreaOfEffect:
                return "AOE";
            // Any other type gets an empty label.
            default:
                return string.Empty;
        }
    }
}
