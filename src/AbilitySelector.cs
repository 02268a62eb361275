/*
 * Runs a window where the player fills a row of level-gated ability bar slots from a list of
 * available abilities, and can clear them all for a coin cost that doubles after each clear. Awake
 * finds the UI, creates one available slot per ability and one player slot per unlock entry, and
 * subscribes to the player's level and coin events. Clicking a player slot makes it the target,
 * clicking an available ability opens a learn prompt, and confirming writes the ability into the
 * target and pushes the filled slots to the player. Lock states are recomputed from the player's
 * level and the current picks after each change. LoadFromMemoryCard and SaveToMemoryCard move the
 * slot contents and the unlearn count to and from MemoryCard.LoadedCharacter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs an ability bar slot with the player level that opens it; each entry yields one player slot
/// in the window, in array order.
/// </summary>
[Serializable]
public class AbilityUnlock
{
	public AbilityBarSlot slot;
	public int level;
}

public class AbilitySelector : InteractableWindow<AbilitySelectorOrb>
{
	/// <summary>
	/// Base coin cost of unlearning, multiplied by 2 to the power of unlearnCount in
	/// GetUnlearnCost.
	/// </summary>
	public int unlearnCostScalar;
	public AbilitySelectorSlot availableAbilitySlot;
	public AbilitySelectorSlot playerAbilitySlot;
	public RandomAudioClipCollection selectSound;
	/// <summary>
	/// Learn prompt template; every "{A}" in it is replaced with the chosen ability's name.
	/// </summary>
	public string learnConfirmationMessage;
	public AbilityUnlock[] unlocks;

	public List<Ability> abilities;

	Transform abilitySlotPanel;
	Transform chooserSlotPanel;
	List<AbilitySelectorSlot> availableAbilitySlots;
	List<AbilitySelectorSlot> playerAbilitySlots;
	/// <summary>
	/// Player slot that a confirmed learn writes into; while it is null, clicks on available
	/// abilities do nothing.
	/// </summary>
	AbilitySelectorSlot selectedChooserSlot;
	Transform learnConfirmation;
	Transform unlearnConfirmation;
	Image learnConfirmationIcon;
	ShadowText learnConfirmationText;
	/// <summary>
	/// Ability shown in the open learn prompt, kept here because the Learn button's listener takes
	/// no argument.
	/// </summary>
	Ability learnConfirmationAbility;
	Button unlearnButton;
	PriceCoinDisplay unlearnCostCoins;
	Player player;

	/// <summary>
	/// Number of paid unlearns; it drives the doubling cost and is saved with the character.
	/// </summary>
	int unlearnCount;

	protected override void Awake()
	{
		base.Awake();

		abilitySlotPanel = windowPanel.Find("AvailableAbilities");
		chooserSlotPanel = windowPanel.Find("SelectedAbilities");
		learnConfirmation = windowPanel.Find("LearnConfirmation");
		learnConfirmationIcon = learnConfirmation.Find("IconGlow").Find("IconImage").GetComponent<Image>();
		learnConfirmationText = learnConfirmation.Find("Text").GetComponent<ShadowText>();
		Button learnConfirmationCancelButton = learnConfirmation.Find("Buttons").Find("CancelButton").GetComponent<Button>();
		Button learnConfirmationLearnButton = learnConfirmation.Find("Buttons").Find("LearnButton").GetComponent<Button>();

		unlearnConfirmation = windowPanel.Find("UnlearnConfirmation");
		Button unlearnConfirmationCancelButton = unlearnConfirmation.Find("Buttons").Find("CancelButton").GetComponent<Button>();
		Button unlearnConfirmationLearnButton = unlearnConfirmation.Find("Buttons").Find("UnlearnButton").GetComponent<Button>();

		unlearnButton = windowPanel.Find("UnlearnButton").GetComponent<Button>();
		unlearnCostCoins = windowPanel.Find("UnlearnCostCoins").GetComponent<PriceCoinDisplay>();

		learnConfirmationCancelButton.onClick.AddListener(() => SetLearnConfirmationVisible(false));
		learnConfirmationLearnButton.onClick.AddListener(LearnAbilityButtonClicked);

		unlearnConfirmationCancelButton.onClick.AddListener(() => SetUnlearnConfirmationVisible(false));
		unlearnConfirmationLearnButton.onClick.AddListener(UnlearnAbilityButtonClicked);

		unlearnButton.onClick.AddListener(ConfirmUnlearnAllAbilities);

		player = FindObjectOfType<Player>();
		player.OnLevelChanged(PlayerLevelChanged);
		player.OnCoinsChanged(PlayerCoinsChanged);

		// Slots are built after the player is found, because the lock refresh reads player.level.
		InitializeAbilitySlots();
		InitializePlayerAbilitySlots();

		// Showing and then hiding leaves the learn prompt hidden whatever its state in the scene.
		SetLearnConfirmationVisible(true);
		SetLearnConfirmationVisible(false);
		UpdateUnlearnButtonState();
	}

	public override void SetOpen(bool visible = true)
	{
		base.SetOpen(visible);

		if (visible)
		{
			UpdateUnlearnButtonState();
			// Preselects the first open empty slot, so clicking an available ability can go
			// straight to the learn prompt.
			SelectFirstOpenPlayerAbilitySlot();
			player.OnCoinsChanged(PlayerCoinsChanged);
		}
		else
		{
			player.UnhookOnCoinsChanged(PlayerCoinsChanged);
		}
	}

	void InitializeAbilitySlots()
	{
		availableAbilitySlots = new List<AbilitySelectorSlot>();
		foreach (var ability in abilities)
		{
			var newAbilitySlot = Instantiate(availableAbilitySlot, abilitySlotPanel);
			newAbilitySlot.Ability = ability;
			newAbilitySlot.OnClicked(AvailableAbilitySlotClicked);
			availableAbilitySlots.Add(newAbilitySlot);
		}
	}

	void InitializePlayerAbilitySlots()
	{
		playerAbilitySlots = new List<AbilitySelectorSlot>();
		foreach (var unlock in unlocks)
		{
			var newAbilitySlot = Instantiate(playerAbilitySlot, chooserSlotPanel);
			// The lock text is the required level, for example "5" for an unlock at level 5.
			newAbilitySlot.SetLockText(unlock.level.ToString());
			newAbilitySlot.OnClicked(PlayerAbilitySlotClicked);
			// Links the UI slot to its unlock entry; IsLocked(AbilityBarSlot) finds the entry
			// through this value.
			newAbilitySlot.AbilityBarSlot = unlock.slot;
			playerAbilitySlots.Add(newAbilitySlot);
		}
		UpdatePlayerAbilitySlotLocks();
	}

	/// <summary>
	/// Fills player slots by position from saved names: a name that matches no ability leaves that
	/// slot empty, names past the slot count are ignored, and slots past the array's end keep their
	/// ability. A null array changes nothing.
	/// </summary>
	void SetPlayerAbilitySlots(string[] abilityNames)
	{
		if (abilityNames != null)
		{
			for (int i = 0; i < playerAbilitySlots.Count; i++)
			{
				if (i < abilityNames.Length)
				{
					playerAbilitySlots[i].Ability = GetAbility(abilityNames[i]);
				}
			}
			player.SetAbilities(GetPlayerAbilities());
			UpdateAvailableAbilitySlotLocks();
			UpdatePlayerAbilitySlotLocks();
		}
	}

	/// <summary>
	/// Locks are not recomputed here, so callers run UpdatePlayerAbilitySlotLocks afterward.
	/// </summary>
	void ClearPlayerAbilitySlots()
	{
		foreach (var abilitySlot in playerAbilitySlots)
		{
			abilitySlot.Ability = null;
			abilitySlot.SetSelected(false);
		}
	}

	/// <summary>
	/// Takes the first slot, in unlock order, that is neither locked nor filled; if there is none,
	/// selectedChooserSlot is left as it was.
	/// </summary>
	void SelectFirstOpenPlayerAbilitySlot()
	{
		foreach (var abilitySlot in playerAbilitySlots)
		{
			if (!abilitySlot.IsLocked && abilitySlot.Ability == null)
			{
				selectedChooserSlot = abilitySlot;
				abilitySlot.SetSelected(true);
				break;
			}
		}
	}

	void PlayerAbilitySlotClicked(Slot clickedSlot)
	{
		selectedChooserSlot = (AbilitySelectorSlot)clickedSlot;
		foreach (var abilitySlot in playerAbilitySlots)
		{
			abilitySlot.SetSelected(abilitySlot == clickedSlot);
		}
	}

	void AvailableAbilitySlotClicked(Slot clickedSlot)
	{
		if (selectedChooserSlot != null)
		{
			ConfirmAbilitySelection(((AbilitySelectorSlot)clickedSlot).Ability);
		}
	}

	Ability[] GetPlayerAbilities()
	{
		// Keeps filled slots in slot order and drops gaps, so slots [Fire, empty, Ice] give [Fire,
		// Ice].
		return playerAbilitySlots.Where(slot => slot.Ability != null).Select(slot => slot.Ability).ToArray();
	}

	/// <summary>
	/// One name per slot, null for an empty one, so loading by position fills the same slots.
	/// </summary>
	string[] GetPlayerAbilityNames()
	{
		return playerAbilitySlots.Select(slot => slot.Ability != null ? slot.Ability.abilityName : null).ToArray();
	}

	bool PlayerSelectedAnyAbility()
	{
		return playerAbilitySlots.Any(slot => slot.Ability != null);
	}

	Ability GetAbility(string abilityName)
	{
		foreach (var ability in abilities)
		{
			if (ability.abilityName == abilityName)
			{
				return ability;
			}
		}
		return null;
	}

	/// <summary>
	/// An ability already placed in a player slot is locked in the available list, so it cannot be
	/// chosen twice.
	/// </summary>
	void UpdateAvailableAbilitySlotLocks()
	{
		var abilities = GetPlayerAbilities();
		foreach (var abilitySlot in availableAbilitySlots)
		{
			abilitySlot.SetLocked(abilities.Contains(abilitySlot.Ability));
		}
	}

	void UpdatePlayerAbilitySlotLocks()
	{
		foreach (var abilitySlot in playerAbilitySlots)
		{
			var hasAbility = abilitySlot.Ability != null;
			// A slot locks if its level is not reached or it already holds an ability, but shows
			// the lock icon only when empty. For example, an empty slot needing level 5 at player
			// level 3 shows the icon, while a filled slot is locked with no icon.
			abilitySlot.SetLocked(IsLocked(abilitySlot.AbilityBarSlot) || hasAbility, !hasAbility);
		}
	}

	void PlayerLevelChanged(int level)
	{
		UpdatePlayerAbilitySlotLocks();
	}

	void PlayerCoinsChanged(int coins)
	{
		UpdateUnlearnButtonState();
	}

	bool IsLocked(AbilityUnlock unlock)
	{
		return player.level < unlock.level;
	}

	/// <summary>
	/// A bar slot with no unlock entry counts as locked; if several entries share a slot, the first
	/// one decides.
	/// </summary>
	bool IsLocked(AbilityBarSlot abilityBarSlot)
	{
		foreach (var unlock in unlocks)
		{
			if (unlock.slot == abilityBarSlot)
			{
				return IsLocked(unlock);
			}
		}
		return true;
	}

	/// <summary>
	/// Only fills and shows the prompt; nothing is assigned until the Learn button is clicked.
	/// </summary>
	void ConfirmAbilitySelection(Ability ability)
	{
		learnConfirmationAbility = ability;
		learnConfirmationIcon.sprite = ability.icon;
		learnConfirmationText.SetText(GetLearnConfirmationMessage(ability.abilityName));
		SetLearnConfirmationVisible();
	}

	void ConfirmUnlearnAllAbilities()
	{
		SetUnlearnConfirmationVisible();
	}

	void SetLearnConfirmationVisible(bool visible = true)
	{
		learnConfirmation.gameObject.SetActive(visible);
	}

	void SetUnlearnConfirmationVisible(bool visible = true)
	{
		unlearnConfirmation.gameObject.SetActive(visible);
	}

	string GetLearnConfirmationMessage(string abilityName)
	{
		return learnConfirmationMessage.Replace("{A}", abilityName);
	}

	void LearnAbilityButtonClicked()
	{
		selectedChooserSlot.Ability = learnConfirmationAbility;
		// Locks the filled slot without an icon, matching what UpdatePlayerAbilitySlotLocks gives
		// a filled slot.
		selectedChooserSlot.SetLocked(true, false);
		UpdatePlayerAbilities();
		SetLearnConfirmationVisible(false);
		learnConfirmationAbility = null;
		// The target is cleared before the search, so it stays null when no open empty slot is
		// left.
		selectedChooserSlot = null;
		SelectFirstOpenPlayerAbilitySlot();
		UpdateUnlearnButtonState();
	}

	void UnlearnAbilityButtonClicked()
	{
		ClearPlayerAbilitySlots();
		UpdatePlayerAbilities();
		UpdatePlayerAbilitySlotLocks();
		UpdateUnlearnButtonState();
		SelectFirstOpenPlayerAbilitySlot();
		SetUnlearnConfirmationVisible(false);
		// The cost is read before unlearnCount grows, so the first unlearn costs unlearnCostScalar
		// and the second costs twice that.
		player.SpendCoin(GetUnlearnCost());
		unlearnCount++;
	}

	/// <summary>
	/// Shared by learn and unlearn: it sends the compacted picks to the player, plays the zap
	/// animation and sound, and relocks the available slots.
	/// </summary>
	void UpdatePlayerAbilities()
	{
		player.SetAbilities(GetPlayerAbilities());
		TownInteractable.Zap();
		player.TriggerAnimation("AbilityOrbZap");
		AudioSourceManager.Instance.PlaySound(selectSound.GetAudioClip(), player.transform.position, 0.5f);
		UpdateAvailableAbilitySlotLocks();
	}

	/// <summary>
	/// The button and cost are shown only when some slot is filled, and the button can be pressed
	/// only if the player can afford the cost. For example, a scalar of 10 with unlearnCount 2
	/// shows a cost of 40.
	/// </summary>
	void UpdateUnlearnButtonState()
	{
		var playerSelectedAnyAbility = PlayerSelectedAnyAbility();
		unlearnButton.gameObject.SetActive(playerSelectedAnyAbility);
		unlearnCostCoins.gameObject.SetActive(playerSelectedAnyAbility);
		if (PlayerSelectedAnyAbility())
		{
			var unlearnCost = GetUnlearnCost();
			var playerCanAffordUnlearnCost = player.CanAfford(GetUnlearnCost());
			unlearnCostCoins.SetValue(unlearnCost);
			unlearnCostCoins.SetCanAfford(playerCanAffordUnlearnCost);
			unlearnButton.interactable = playerCanAffordUnlearnCost;
		}
	}

	int GetUnlearnCost()
	{
		// For example, a scalar of 10 with unlearnCount 3 gives 10 × 8 = 80.
		return unlearnCostScalar * (int) Mathf.Pow(2f, unlearnCount);
	}

	public void LoadFromMemoryCard()
	{
		// Without a loaded character, the slots and the count are left unchanged.
		if (MemoryCard.LoadedCharacter != null)
		{
			SetPlayerAbilitySlots(MemoryCard.LoadedCharacter.abilities);
			unlearnCount = MemoryCard.LoadedCharacter.abilityUnlearnCount;
		}
	}

	public void SaveToMemoryCard()
	{
		if (MemoryCard.LoadedCharacter != null)
		{
			MemoryCard.LoadedCharacter.abilities = GetPlayerAbilityNames();
			MemoryCard.LoadedCharacter.abilityUnlearnCount = unlearnCount;
		}
	}
}
