/*
 * A lockable slot that holds one ability, shows that ability's icon and tooltip on hover, and
 * records which ability bar slot it stands for.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilitySelectorSlot : LockableSlot
{
	Ability ability;

	public AbilityBarSlot AbilityBarSlot { get; set; }

	public Ability Ability
	{
		get
		{
			return ability;
		}
		set
		{
			ability = value;
			icon.gameObject.SetActive(ability != null);
			if (ability != null)
			{
				icon.sprite = ability.icon;
			}
		}
	}

	protected override void OnPointerEnter()
	{
		if (ability != null)
		{
			cursor.SetHoveredAbility(ability);
			cursor.ShowAbilityTooltip();
		}
	}

	protected override void OnPointerExit()
	{
		cursor.ShowAbilityTooltip(false);
	}

	/// <summary>
	/// Passing false for showLockIcon keeps the slot locked but hides the overlay, which is how
	/// filled slots are shown.
	/// </summary>
	public void SetLocked(bool locked = true, bool showLockIcon = true)
	{
		base.SetLocked(locked);
		lockedOverlay.gameObject.SetActive(showLockIcon ? locked : false);
	}

	/// <summary>
	/// Clicks are refused while the slot is locked.
	/// </summary>
	protected override bool CanClick()
	{
		return !locked;
	}
}
