/*
 * Gem crafter panel that turns a stack of minerals into a single mineral one rarity higher. Each
 * click takes the required count from the input slot and adds the result to the output slot. An
 * output mineral that no longer matches the input goes back to the player, or is spawned at their
 * position if it can't be picked up. Once both slots are empty, the panel hides two seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MineralCombiner : GemCrafterPanel {

    public float combineCoinsScalar;

    private GemCrafterMineralSlot outputSlot;

    protected override void Awake () {
        base.Awake();
        outputSlot = transform.Find("OutputSlot").GetComponent<GemCrafterMineralSlot>();
        outputSlot.OnItemChanged(OutputSlotItemChanged);
    }

    protected override bool CanCraft () {
        Mineral mineral = GetItemSlotMineral();
        return mineral != null && mineral.CanCombine();
    }

    public override void ClearGemSockets() {
        if (!ItemSlotCompatibleWithOutputSlot()) {
            if (!player.TryPickUpItem(outputSlot.GetItem())) {
                ItemSpawner.Instance.InstantiateItemObject(outputSlot.GetItem(), player.transform.position);
            }
            outputSlot.ClearItem();
        }
    }

    /// <summary>
    /// An empty output always counts as compatible, a filled output with an empty input never does,
    /// and otherwise IsLesserMineral decides.
    /// </summary>
    private bool ItemSlotCompatibleWithOutputSlot() {
        if (!outputSlot.IsEmpty()) {
            if (itemSlot.IsEmpty()) {
                return false;
            }
            return outputSlot.GetItem().IsLesserMineral(itemSlot.GetItem());
        }
        return true;
    }

    protected override int GetRequiredCoins () {
        return GetGemCombinePrice(GetItemSlotMineral());
    }

    protected override void ButtonClicked () {
        base.ButtonClicked();
        Mineral mineral = GetItemSlotMineral();
        if (mineral != null && mineral.CanCombine()) {
            Mineral combineMineral = MineralFactory.GetMineral(mineral.rarity + 1);
            // The mineral variable is the slot's own item, so the zero check below sees this
            // subtraction.
            itemSlot.IncrementItemStackCount(-Mineral.CountRequiredForCombination);

            if (outputSlot.IsEmpty()) {
                outputSlot.SetItem(combineMineral);
            }
            else if (combineMineral.CanStack(outputSlot.GetItem())) {
                outputSlot.IncrementItemStackCount(1);
            }
            else {
                ClearGemSockets();
                outputSlot.SetItem(combineMineral);
            }

            // When the input is used up it is cleared first, so ClearGemSockets then finds no
            // input and returns the output to the player.
            if (mineral.stackCount == 0) {
                itemSlot.ClearItem();
                ClearGemSockets();
            }
        }
    }

    protected override Button FindButton () {
        return transform.Find("CombineButton").GetComponent<Button>();
    }

    private void OutputSlotItemChanged() {
        if (itemSlot.IsEmpty() && outputSlot.IsEmpty()) {
            StartCoroutine(SetVisibleAfter(false, 2f));
        }
    }

    private Mineral GetItemSlotMineral () {
        // Only materials whose materialType is Mineral are read as minerals; any other item gives
        // null, which makes CanCraft false and the price zero.
        if (!itemSlot.IsEmpty() && itemSlot.GetItem().itemType == ItemType.Material) {
            Material material = (Material)itemSlot.GetItem();
            if (material.materialType == MaterialType.Mineral) { 
                return (Mineral)material;
            }
        }
        return null;
    }

    private int GetGemCombinePrice(Mineral mineral) {
        if (mineral != null) {
            // Value times combineCoinsScalar, truncated: value 7 with scalar 0.5 gives 3.5,
            // charged as 3.
            return (int)(mineral.value * combineCoinsScalar);
        }
        return 0;
    }

    private IEnumerator SetVisibleAfter(bool visible, float seconds = 0f) {
        yield return new WaitForSeconds(seconds);
        SetVisible(visible);
    }

}
