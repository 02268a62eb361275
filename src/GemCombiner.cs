/*
 * Gem crafter panel that turns a stack of one gem into a single gem one rarity higher with the
 * same element. Each click takes the required count from the input slot and adds the result to the
 * output slot. Output that no longer matches the input goes back to the player, or is spawned at
 * their position if it can't be picked up. Once both slots are empty, the panel hides two seconds
 * later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GemCombiner : GemCrafterPanel {

    public float combineCoinsScalar;

    private GemCrafterGemSlot outputSlot;

    protected override void Awake() {
        base.Awake();
        outputSlot = transform.Find("OutputSlot").GetComponent<GemCrafterGemSlot>();
        outputSlot.OnItemChanged(OutputSlotItemChanged);
    }

    protected override bool CanCraft () {
        Gem gem = GetItemSlotGem();
        return gem != null && gem.CanCombine();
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
    /// and otherwise IsLesserGem decides.
    /// </summary>
    private bool ItemSlotCompatibleWithOutputSlot() {
        if (!outputSlot.IsEmpty()) {
            if (itemSlot.IsEmpty()) {
                return false;
            }
            return outputSlot.GetItem().IsLesserGem(itemSlot.GetItem());
        }
        return true;
    }

    protected override int GetRequiredCoins () {
        return GetGemCombinePrice(GetItemSlotGem());
    }

    protected override Button FindButton () {
        return transform.Find("CombineButton").GetComponent<Button>();
    }

    protected override void ButtonClicked () {
        base.ButtonClicked();
        Gem gem = GetItemSlotGem();
        if (gem != null && gem.CanCombine()) {
            Gem combineGem = GemFactory.GetGem(gem.rarity + 1, gem.element);
            // The gem variable is the slot's own item, so its stack count checked further down
            // includes this subtraction.
            itemSlot.IncrementItemStackCount(-Gem.CountRequiredForCombination);

            if (outputSlot.IsEmpty()) {
                outputSlot.SetItem(combineGem);
            }
            else if (combineGem.CanStack(outputSlot.GetItem())) {
                outputSlot.IncrementItemStackCount(1);
            }
            else {
                // ClearGemSockets runs first but empties the output only when its gem fails the
                // compatibility check.
                ClearGemSockets();
                outputSlot.SetItem(combineGem);
            }
            
            // When the input stack is used up, the input is cleared first, so ClearGemSockets sees
            // an empty input and returns the output to the player.
            if (gem.stackCount == 0) {
                itemSlot.ClearItem();
                ClearGemSockets();
            }
        }
    }

    private Gem GetItemSlotGem () {
        if (!itemSlot.IsEmpty() && itemSlot.GetItem().itemType == ItemType.Gem) {
            return (Gem)itemSlot.GetItem();
        }
        return null;
    }

    private void OutputSlotItemChanged () {
        if (itemSlot.IsEmpty() && outputSlot.IsEmpty()) {
            StartCoroutine(SetVisibleAfter(false, 2f));
        }
    }

    private IEnumerator SetVisibleAfter (bool visible, float seconds = 0f) {
        yield return new WaitForSeconds(seconds);
        SetVisible(visible);
    }

    private int GetGemCombinePrice (Gem gem) {
        if (gem != null) {
            // Value times combineCoinsScalar, truncated: value 10 with scalar 0.35 gives 3.5,
            // charged as 3.
            return (int)(gem.value * combineCoinsScalar);
        }
        return 0;
    }

}
