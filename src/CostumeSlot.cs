/*
 * Lockable slot in the costume list that shows one costume and keeps its lock in step with it.
 * Setting Costume copies the costume's lock state onto the slot, and SetLocked pushes slot changes
 * back into the costume.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostumeSlot : LockableSlot
{
	private Costume costume;

	private Image rarityGlow;

	public Costume Costume
	{
		get
		{
			return costume;
		}
		set
		{
			costume = value;
			// Assigning null keeps the previous sprite and lock display.
			if (costume != null)
			{
				icon.sprite = costume.sprite;
				SetLocked(costume.Locked);
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		rarityGlow = base.transform.Find("RarityGlow").GetComponent<Image>();
	}

	protected override void OnPointerEnter()
	{
		// The pointer handlers read costume directly, so Costume must be set before the slot is
		// hovered.
		if (costume.Locked)
		{
			SetLockVisible(false, true);
		}
	}

	protected override void OnPointerExit()
	{
		SetLockVisible(costume.Locked, true);
	}

	public override void SetLocked(bool locked = true)
	{
		base.SetLocked(locked);
		if (costume != null)
		{
			costume.Locked = locked;
		}
	}

	public void SetRarityGlowColor(Color color)
	{
		rarityGlow.color = color;
	}
}
