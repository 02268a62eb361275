/*
 * Runs the wardrobe window, where the player puts an equipment item in a slot, picks one of the
 * costumes for that item's slot, buys it if locked and applies it. Awake caches the panel
 * hierarchy and subscribes to the equipment slot's item and costume change events. An item change
 * clears the selection and rebuilds the costume list. A costume change shows a timed progress bar,
 * with the close button disabled, before refreshing. The listed Costume objects are the shared
 * ones from CostumeFactory, so unlocking here changes what gets saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class Costumes : InteractableWindow<CostumeWardrobe>
{
	public CostumeSlot costumeSlot;

	/// <summary>
	/// Multiplies the cube of the rarity's position plus one; see GetCostumePrice.
	/// </summary>
	public int CostumePriceScalar;

	public RarityColor[] rarityGlowColors;

	public AudioClip selectSound;

	public AudioClip unlockSound;

	public AudioClip applySound;

	public AudioClip removeSound;

	private CostumeEquipmentSlot equipmentSlot;

	private PriceCoinDisplay requiredCoins;

	private Button unlockButton;

	private Button applyButton;

	private ProgressBarTimed progressBar;

	private Transform equipmentPanel;

	private Transform progressPanel;

	private Transform unlockApplyPanel;

	private Transform costumeSlotScrollView;

	private Transform costumeSlotTransform;

	private Transform instructionsPanel;

	private List<CostumeSlot> costumeSlots;

	private CostumeSlot selectedCostumeSlot;

	private Player player;

	private const string ResourceFolderName = "Costume";

	protected override void Awake()
	{
		base.Awake();
		Transform middlePanel = windowPanel.Find("MiddlePanel");
		equipmentPanel = middlePanel.Find("EquipmentPanel");
		progressPanel = middlePanel.Find("ProgressPanel");
		unlockApplyPanel = equipmentPanel.Find("UnlockApplyPanel");
		equipmentSlot = equipmentPanel.Find("EquipmentSlot").GetComponent<CostumeEquipmentSlot>();
		requiredCoins = unlockApplyPanel.Find("RequiredCoins").GetComponent<PriceCoinDisplay>();
		unlockButton = unlockApplyPanel.Find("UnlockButton").GetComponent<Button>();
		applyButton = unlockApplyPanel.Find("ApplyButton").GetComponent<Button>();
		progressBar = middlePanel.Find("ProgressPanel").Find("ProgressBar").GetComponent<ProgressBarTimed>();
		costumeSlotScrollView = windowPanel.Find("ScrollView");
		costumeSlotTransform = costumeSlotScrollView.Find("Viewport").Find("Content");
		instructionsPanel = windowPanel.Find("InstructionsPanel");
		player = Object.FindObjectOfType<Player>();
		equipmentSlot.OnItemChanged(EquipmentSlotItemChanged);
		equipmentSlot.OnCostumeChanged(delegate
		{
			StartCoroutine(EquipmentSlotCostumeChanged());
		});
		unlockButton.onClick.AddListener(UnlockButtonClicked);
		applyButton.onClick.AddListener(ApplyButtonClicked);
		// Sets the panels' starting visibility for whatever the equipment slot holds at startup.
		EquipmentSlotItemChanged();
	}

	public override void SetOpen(bool visible = true)
	{
		base.SetOpen(visible);
		// Opening or closing the wardrobe also opens or closes the player's inventory.
		player.SetInventoryOpen(visible);
	}

	private void EquipmentSlotItemChanged()
	{
		// The slots the selection pointed to are destroyed below, so it is cleared first, which
		// also hides the unlock and apply panel.
		selectedCostumeSlot = null;
		UpdateUnlockApplyPanelVisibility();
		UpdateEquipmentSlotRarityGlowColor();
		SetCostumeSlotScrollViewVisible(!equipmentSlot.IsEmpty());
		SetInstructionsPanelVisible(equipmentSlot.IsEmpty());
		InitializeCostumeSlots();
		if (TownInteractable != null)
		{
			TownInteractable.SetEquipment(equipmentSlot.GetItem());
		}
	}

	private IEnumerator EquipmentSlotCostumeChanged()
	{
		// Closing stays disabled until the progress bar finishes and the panels are restored.
		EnableCloseButton(false);
		equipmentPanel.gameObject.SetActive(false);
		progressPanel.gameObject.SetActive(true);
		// After removal the item has no costume, so the remove sound plays instead of the apply
		// one.
		if (!equipmentSlot.GetItem().HasCostume)
		{
			AudioSourceManager.Instance.PlayOneShot(removeSound, 0.2f);
		}
		if (TownInteractable != null)
		{
			// Started without waiting, so the equipment transform runs alongside the progress bar.
			StartCoroutine(TownInteractable.TransformEquipment(equipmentSlot.GetItem()));
		}
		yield return StartCoroutine(progressBar.WaitForProgress(2f, 0.15f));
		UpdateButtonsAndRequiredCoins();
		UpdateEquipmentSlotRarityGlowColor();
		equipmentPanel.gameObject.SetActive(true);
		progressPanel.gameObject.SetActive(false);
		EnableCloseButton(true);
	}

	private void UnlockButtonClicked()
	{
		if (!(selectedCostumeSlot != null))
		{
			return;
		}
		// The price comes from the costume's rarity, and nothing changes if the player cannot
		// afford it.
		int costumePrice = GetCostumePrice(selectedCostumeSlot.Costume.rarity);
		if (player.CanAfford(costumePrice))
		{
			selectedCostumeSlot.SetLocked(false);
			// The refresh runs before the coins are spent, but the price display is hidden once
			// the costume is unlocked.
			UpdateButtonsAndRequiredCoins();
			player.SpendCoin(costumePrice);
			AudioSourceManager.Instance.PlayOneShot(unlockSound, 0.2f);
		}
	}

	private void ApplyButtonClicked()
	{
		if (!equipmentSlot.IsEmpty() && selectedCostumeSlot != null)
		{
			equipmentSlot.SetCostume(selectedCostumeSlot.Costume, true);
			AudioSourceManager.Instance.PlayOneShot(applySound, 0.2f);
		}
	}

	private void CostumeSlotClicked(Slot clickedSlot)
	{
		AudioSourceManager.Instance.PlayOneShot(selectSound, 0.2f);
		// Only CostumeSlots register this handler in InitializeCostumeSlots, so the cast holds.
		selectedCostumeSlot = (CostumeSlot)clickedSlot;
		foreach (CostumeSlot costumeSlot in costumeSlots)
		{
			// Reference comparison, so exactly the clicked slot shows as selected.
			costumeSlot.SetSelected(costumeSlot == clickedSlot);
		}
		UpdateUnlockApplyPanelVisibility();
		UpdateButtonsAndRequiredCoins();
	}

	private void UpdateUnlockApplyPanelVisibility()
	{
		unlockApplyPanel.gameObject.SetActive(!equipmentSlot.IsEmpty() && selectedCostumeSlot != null);
	}

	private void UpdateEquipmentSlotRarityGlowColor()
	{
		if (!equipmentSlot.IsEmpty() && equipmentSlot.GetItem().HasCostume)
		{
			equipmentSlot.SetRarityGlowColor(GetRarityGlowColor(equipmentSlot.GetItem().costume));
		}
	}

	private void UpdateButtonsAndRequiredCoins()
	{
		// Nothing to show without a selected slot holding a costume.
		if (!(selectedCostumeSlot != null) || selectedCostumeSlot.Costume == null)
		{
			return;
		}
		int costumePrice = GetCostumePrice(selectedCostumeSlot.Costume.rarity);
		bool canAfford = player.CanAfford(costumePrice);
		requiredCoins.SetValue(costumePrice);
		requiredCoins.SetCanAfford(canAfford);
		// A locked costume shows the price and Unlock button, and an unlocked one shows Apply
		// instead.
		requiredCoins.gameObject.SetActive(selectedCostumeSlot.Costume.Locked);
		unlockButton.gameObject.SetActive(selectedCostumeSlot.Costume.Locked);
		applyButton.gameObject.SetActive(!selectedCostumeSlot.Costume.Locked);
		unlockButton.interactable = selectedCostumeSlot.Costume.Locked && canAfford;
		// Apply is enabled only when the costume's sprite is not already on the equipped item.
		applyButton.interactable = !selectedCostumeSlot.Costume.Locked && equipmentSlot.GetCostumeSprite() != selectedCostumeSlot.Costume.sprite;
	}

	private void SetCostumeSlotScrollViewVisible(bool visible = true)
	{
		costumeSlotScrollView.gameObject.SetActive(visible);
	}

	private void SetInstructionsPanelVisible(bool visible = true)
	{
		instructionsPanel.gameObject.SetActive(visible);
	}

	private void ClearCostumeSlots()
	{
		if (costumeSlots != null)
		{
			costumeSlots.Clear();
		}
		foreach (Transform child in costumeSlotTransform)
		{
			// Destroy takes effect at the end of the frame, so the old slots are still children
			// while the new ones are added.
			Object.Destroy(child.gameObject);
		}
	}

	private void InitializeCostumeSlots()
	{
		ClearCostumeSlots();
		// Left empty rather than null when no item is present, so the slot-clicked handler can
		// always loop over it.
		costumeSlots = new List<CostumeSlot>();
		if (equipmentSlot.IsEmpty())
		{
			return;
		}
		foreach (Costume costume in CostumeFactory.GetCostumes(equipmentSlot.GetItem().equipmentSlot))
		{
			CostumeSlot costumeSlotInstance = Object.Instantiate(costumeSlot, costumeSlotTransform).GetComponent<CostumeSlot>();
			costumeSlotInstance.Costume = costume;
			costumeSlotInstance.OnClicked(CostumeSlotClicked);
			costumeSlotInstance.SetRarityGlowColor(GetRarityGlowColor(costume));
			costumeSlots.Add(costumeSlotInstance);
		}
	}

	private int GetCostumePrice(Rarity rarity)
	{
		// Example: with CostumePriceScalar 10, the first rarity costs 1 cubed times 10, which is
		// 10, and the third costs 3 cubed times 10, which is 270.
		return (int)Mathf.Pow((float)(rarity + 1), 3f) * CostumePriceScalar;
	}

	private Color GetRarityGlowColor(Costume costume)
	{
		if (costume != null)
		{
			foreach (RarityColor rarityColor in rarityGlowColors)
			{
				if (rarityColor.rarity == costume.rarity)
				{
					return rarityColor.color;
				}
			}
		}
		// Transparent black, so no glow shows for a null costume or a rarity missing from the
		// table.
		return default(Color);
	}
}
