/*
 * One socket row for a piece of equipment. The slot's background item is the gem already socketed,
 * and its real item is a gem the player proposes to socket. On every slot change, the description
 * shows the proposed gem's effect on the equipment, otherwise the socketed gem's, otherwise the
 * plain "Gem Socket" label.
 */
using UnityEngine;

public class GemSocket : MonoBehaviour {

    private Equipment equipment;
    private GemCrafterGemSocketSlot gemSlot;
    private ShadowText description;

    private void Awake () {
        gemSlot = transform.Find("GemSlot").GetComponent<GemCrafterGemSocketSlot>();
        description = transform.Find("Description").GetComponent<ShadowText>();
        OnItemChanged(GemChanged);
    }

    public void SetDescription (string descriptionText) {
        description.SetText(descriptionText);
    }

    public bool HasPotentialSocketedGem() {
        return !gemSlot.IsEmpty();
    }

    public Gem GetPotentialSocketedGem() {
        return gemSlot.GetItem();
    }

    public void ClearPotentialSocketedGem() {
        gemSlot.ClearItem();
    }

    public void SetEquipment (Equipment equipment) {
        // This must be set before SetSocketedGem, because the description built on that change
        // reads this equipment.
        this.equipment = equipment;
    }

    public void SetSocketedGem (Gem gem) {
        gemSlot.SetBackgroundItem(gem);
    }

    public void OnItemChanged (ItemSlotChangedEventHandler itemChanged) {
        gemSlot.OnItemChanged(itemChanged);
    }

    private void GemChanged () {
        if (!gemSlot.IsEmpty()) {
            description.SetText(gemSlot.GetItem().GetEquipmentDescription(equipment));
        }
        else if (!gemSlot.BackgroundItemIsEmpty()) {
            description.SetText(gemSlot.GetBackgroundItem().GetEquipmentDescription(equipment));
        }
        else {
            description.SetText("Gem Socket");
        }
    }

}
