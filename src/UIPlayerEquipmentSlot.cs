/*
 * Slot in the player's equipment panel. It accepts only equipment whose slot the linked
 * playerEquipmentSlot validates, and it shows a placeholder icon while empty and a rarity tint
 * while filled. After each pick, place or swap it raises equipmentChanged with its
 * playerEquipmentSlot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerEquipmentSlot : ItemSlot<Equipment> {

    public EquipmentChangedEventHandler equipmentChanged;
    public PlayerEquipmentSlot playerEquipmentSlot;

    private Image slotIcon;
    private Transform highlight;
    private Image rarityHighlight;

    protected override void Awake () {
        base.Awake();
        slotIcon = transform.Find("SlotIcon").GetComponent<Image>();
        highlight = transform.Find("Highlight");
        rarityHighlight = transform.Find("RarityHighlight").GetComponent<Image>();
    }

    protected override bool CanPlaceItem (Equipment item) {
        return IsValidEquipmentSlot(item.equipmentSlot);
    }

    protected override void OnItemChanged () {
        rarityHighlight.gameObject.SetActive(!IsEmpty());
        if (!IsEmpty()) {
            // The tint uses the item's rarity color at alpha 0.5, matching the inventory slots.
            rarityHighlight.color = GetItem().rarity.ToColor(0.5f);
        }
    }

    protected override void PickItem() {
        base.PickItem();
        UpdateSlotIcon();
        equipmentChanged(playerEquipmentSlot);
    }

    protected override void PlaceItem() {
        base.PlaceItem();
        UpdateSlotIcon();
        equipmentChanged(playerEquipmentSlot);
    }

    protected override void SwapItem() {
        base.SwapItem();
        UpdateSlotIcon();
        equipmentChanged(playerEquipmentSlot);
    }

    /// <summary>
    /// Clearing refreshes the placeholder icon but raises no equipmentChanged event.
    /// </summary>
    public override void ClearItem () {
        base.ClearItem();
        UpdateSlotIcon();
    }

    private void UpdateSlotIcon() {
        slotIcon.gameObject.SetActive(item == null);
    }

    public void SetHighlightVisible (bool visible = true) {
        highlight.gameObject.SetActive(visible);
    }

    public bool IsValidEquipmentSlot(EquipmentSlot equipmentSlot) {
        return playerEquipmentSlot.IsValidEquipmentSlot(equipmentSlot);
    }

}
