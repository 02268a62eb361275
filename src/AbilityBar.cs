using UnityEngine;

/// <summary>
/// The player's ability bar: one AbilitySlot per ability, instantiated under the bar.
/// </summary>
public class AbilityBar : MonoBehaviour
{
	public AbilitySlot abilitySlot;

	public void SetAbilities(Ability[] abilities)
	{
		// The old slots go, since a slot cannot be cleared; destroy is deferred to the end of the
		// frame.
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}

		for (int i = 0; i < abilities.Length; i++)
		{
			AbilitySlot slot = Instantiate(abilitySlot, transform);
			// The index comes first: it names the input button "Ability1", "Ability2", ... that the
			// slot reads once it holds an ability.
			slot.SetAbilityIndex(i + 1);
			slot.SetAbility(abilities[i]);
		}
	}
}
