/*
 * Base class for a crafting panel that shows a coin cost and enables its craft button only when
 * the subclass allows crafting and the player can afford that cost. Awake wires item-slot changes
 * and the player's coin changes to the same refresh, so cost and button state stay current. A
 * click spends the cost and then raises OnCraft.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class GemCrafterPanel : MonoBehaviour
{
	protected GemCrafterItemSlot itemSlot;
	protected PriceCoinDisplay requiredCoins;
	protected Player player;
	private Button button;

	public GemCrafterEventHandler OnCraft { get; set; }

	protected abstract bool CanCraft();
	public abstract void ClearGemSockets();
	protected abstract int GetRequiredCoins();
	protected abstract Button FindButton();

	protected virtual void Awake()
	{
		// The item slot is found under the parent, so the panel needs a sibling named "ItemSlot".
		itemSlot = transform.parent.Find("ItemSlot").GetComponent<GemCrafterItemSlot>();
		requiredCoins = transform.Find("RequiredCoins").GetComponent<PriceCoinDisplay>();
		player = FindObjectOfType<Player>();
		button = FindButton();

		itemSlot.OnItemChanged(ItemSlotChanged);
		button.onClick.AddListener(ButtonClicked);
		player.OnCoinsChanged((int coins) => UpdateRequiredCoinsAndButton());
	}

	public void SetVisible(bool visible = true)
	{
		gameObject.SetActive(visible);
	}

	protected void SetButtonInteractable(bool interactable = true)
	{
		button.interactable = interactable;
	}

	protected virtual void ButtonClicked()
	{
		player.SpendCoin(GetRequiredCoins());

		if (OnCraft != null)
			OnCraft();
	}

	protected virtual void ItemSlotChanged()
	{
		UpdateRequiredCoinsAndButton();
	}

	private void UpdateRequiredCoinsAndButton()
	{
		int cost = GetRequiredCoins();
		bool canAfford = player.CanAfford(cost);

		requiredCoins.SetValue(cost);
		requiredCoins.SetCanAfford(canAfford);
		// Both checks must pass. For example, a cost of 50 with 40 coins disables the button even
		// when CanCraft is true.
		SetButtonInteractable(CanCraft() && canAfford);
	}
}
