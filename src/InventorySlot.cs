/*
 * Inventory slot that shows a border highlight and a rarity-colored tint at alpha 0.5 whenever it
 * holds an item. Hovering over the slot or leaving it hides the border highlight, while the tint
 * stays until the slot empties.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : ItemSlot<Item> {

    private Transform borderHighlight;
    private Image rarityHighlight;
    private const float rarityHighlightAlpha = 0.5f;

    protected override void Awake () {
        base.Awake();
        borderHighlight = transform.Find("BorderHighlight");
        rarityHighlight = transform.Find("RarityHighlight").GetComponent<Image>();
    }

    protected override void OnPointerEnter () {
        base.OnPointerEnter();
        SetHighlightVisible(false);
    }

    protected override void OnPointerExit () {
        base.OnPointerExit();
        SetHighlightVisible(false);
    }

    protected override void OnItemChanged () {
        // An empty slot hides both the border highlight and the tint.
        bool itemActive = !IsEmpty();
        SetHighlightVisible(itemActive);
        rarityHighlight.gameObject.SetActive(itemActive);
        if (itemActive) {
            rarityHighlight.color = GetItem().rarity.ToColor(rarityHighlightAlpha);
        }
    }

    private void SetHighlightVisible(bool visible = true) {
        borderHighlight.gameObject.SetActive(visible);
    }

}
