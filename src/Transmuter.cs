using System.Collections;
using UnityEngine;

/// <summary>
/// Transmuter window: holds one piece of equipment and changes it to the same item of another
/// element, using aether of that element.
/// </summary>
public class Transmuter : InteractableWindow<TransmuterCauldron>
{
	public int aetherRequiredCount;

	public TransmuterElementButton elementButton;

	public ElementSprite[] elementIcons;

	private TransmuterEquipmentSlot equipmentSlot;

	private AlchemyRecipePanel recipePanel;

	private Transform middlePanel;

	private Element selectedElement = ElementExtensionMethods.standardElements[0];

	private Player player;

	protected override void Awake()
	{
		base.Awake();
		middlePanel = windowPanel.Find("MiddlePanel");
		equipmentSlot = middlePanel.Find("EquipmentSlot").GetComponent<TransmuterEquipmentSlot>();
		recipePanel = middlePanel.Find("TransmutePanel").GetComponent<AlchemyRecipePanel>();
		player = Object.FindObjectOfType<Player>();
		InstantiateElementButtons(middlePanel.Find("ElementButtons"));
		equipmentSlot.OnItemChanged(EquipmentSlotItemChanged);
		recipePanel.OnClicked(delegate
		{
			StartCoroutine(TransmuteButtonClicked());
		});
	}

	/// <summary>
	/// Opening also opens the inventory and redraws the recipe against its current contents.
	/// </summary>
	public override void SetOpen(bool visible = true)
	{
		base.SetOpen(visible);
		player.SetInventoryOpen(visible);
		if (visible)
		{
			UpdateRecipePanel();
		}
	}

	private void InstantiateElementButtons(Transform elementButtonPanel)
	{
		foreach (Element element in ElementExtensionMethods.standardElements)
		{
			TransmuterElementButton elementButtonInstance = Object.Instantiate(elementButton, elementButtonPanel);
			elementButtonInstance.SetElement(element, GetElementIcon(element));
			elementButtonInstance.OnClicked(ElementButtonClicked);
		}
	}

	private void EquipmentSlotItemChanged()
	{
		TownInteractable.SetEquipment(equipmentSlot.GetItem());
		UpdateRecipePanel();
	}

	private void ElementButtonClicked(Element element)
	{
		selectedElement = element;
		UpdateRecipePanel();
	}

	/// <summary>
	/// The recipe shows only with equipment in the slot; the message tells when the item has no
	/// sprite of the selected element.
	/// </summary>
	private void UpdateRecipePanel()
	{
		recipePanel.gameObject.SetActive(!equipmentSlot.IsEmpty());
		if (!equipmentSlot.IsEmpty())
		{
			Equipment equipment = equipmentSlot.GetItem();
			recipePanel.SetRecipe(GetTransmuteRecipe(selectedElement), player);
			// The item's own element also falls back to the current sprite, so it shows the message
			// too.
			recipePanel.ShowMessagePanel(equipment.GetElementSprite(selectedElement) == equipment.sprite, $"{equipment} has no {selectedElement} form");
		}
	}

	/// <summary>
	/// Closing is disabled and the panel hidden while the cauldron animates; the new sprite is set on
	/// the equipment once the transmute is done.
	/// </summary>
	private IEnumerator TransmuteButtonClicked()
	{
		Equipment equipment = equipmentSlot.GetItem();
		Sprite elementSprite = equipment.GetElementSprite(selectedElement);
		Item[] recipe = GetTransmuteRecipe(selectedElement);
		// GetElementSprite falls back to the current sprite when the item has no sprite of that
		// element.
		if (elementSprite != equipment.sprite && player.InventoryContains(recipe))
		{
			Debug.Log($"Transmute {equipment}: {selectedElement}");
			EnableCloseButton(false);
			middlePanel.gameObject.SetActive(false);
			player.RemoveFromInventory(recipe);
			yield return StartCoroutine(TownInteractable.Transmute(recipe, elementSprite));
			equipment.SetSprite(elementSprite);
			middlePanel.gameObject.SetActive(true);
			// Setting the item again redraws the slot icon and the recipe with the new sprite; the
			// panel is shown first so the recipe rows wake when they are made.
			equipmentSlot.SetItem(equipment);
			EnableCloseButton(true);
		}
	}

	private Item[] GetTransmuteRecipe(Element element)
	{
		Aether aether = AetherFactory.GetAether(element);
		aether.stackCount = aetherRequiredCount;
		return new Item[]
		{
			aether
		};
	}

	private Sprite GetElementIcon(Element element)
	{
		foreach (ElementSprite elementIcon in elementIcons)
		{
			if (elementIcon.element == element)
			{
				return elementIcon.sprite;
			}
		}
		return null;
	}
}
