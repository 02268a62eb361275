/*
 * Crafting panel that builds one GemSocket row for each entry of an equipment's gemSockets array
 * and lets the player drop gems into the rows. The price adds up a cost for each row that holds a
 * proposed gem. The socket button writes each proposed gem into the equipment's array at the same
 * index, then rebuilds the rows. Rows being torn down return any proposed gem to the player, or
 * spawn it at the player's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GemSocketer : GemCrafterPanel {

    public GemSocket gemSocket;
    public int minSocketCoins;
    public int maxSocketCoins;

    private List<GemSocket> gemSockets;
    private RectTransform gemSocketsContainer;

    protected override void Awake () {
        base.Awake();
        gemSocketsContainer = transform.Find("GemSockets").GetComponent<RectTransform>();
        gemSockets = new List<GemSocket>();
    }

    protected override bool CanCraft () {
        return GetItemSlotEquipment() != null && HasPotentialSocketedGems();
    }

    public override void ClearGemSockets() {

        foreach (GemSocket socket in gemSockets) {
            if (socket.HasPotentialSocketedGem()) {
                if (!player.TryPickUpItem(socket.GetPotentialSocketedGem())) {
                    ItemSpawner.Instance.InstantiateItemObject(socket.GetPotentialSocketedGem(), player.transform.position);
                }
            }
            // Every row object is destroyed and the list is replaced, so the panel holds no rows
            // afterwards.
            Destroy(socket.gameObject);
        }
        gemSockets = new List<GemSocket>();
    }

    protected override int GetRequiredCoins () {
        int cost = 0;
        Equipment equipment = GetItemSlotEquipment();
        if (equipment != null) {
            foreach (GemSocket socket in gemSockets) {
                cost += GetSocketCost(equipment, socket.GetPotentialSocketedGem());
            }
        }
        return cost;
    }

    protected override Button FindButton () {
        return transform.Find("SocketButton").GetComponent<Button>();
    }

    protected override void ButtonClicked () {
        base.ButtonClicked();
        Equipment equipment = GetItemSlotEquipment();
        if (equipment != null) {
            for (int i = 0; i < gemSockets.Count; i++) {
                Gem gem = gemSockets[i].GetPotentialSocketedGem();
                if (gem != null) {
                    // Index i matches equipment.gemSockets because SetGemSockets created the rows
                    // in that array's order.
                    equipment.gemSockets[i] = gem;
                }
                // Clearing the proposal before SetGemSockets stops ClearGemSockets from also
                // handing the newly socketed gem back to the player.
                gemSockets[i].ClearPotentialSocketedGem();
            }
            SetGemSockets(equipment);
        }
    }

    public void SetGemSockets (Equipment equipment) {
        ClearGemSockets();
        // A null entry gives an empty socket with no background gem.
        foreach (Gem gem in equipment.gemSockets) {
            GemSocket socket = Instantiate(gemSocket, gemSocketsContainer);
            socket.OnItemChanged(ItemSlotChanged);
            socket.SetEquipment(equipment);
            socket.SetSocketedGem(gem);
            gemSockets.Add(socket);
        }
    }

    private int GetSocketCost (Equipment equipment, Gem gem) {
        if (equipment != null && gem != null) {
            // Scales linearly from minSocketCoins toward maxSocketCoins by the product of three
            // percents, truncated: a product of 0.5 with min 10 and max 50 gives 0.5 × 40 + 10 =
            // 30.
            return (int)(Character.LevelPercent(equipment.level) * equipment.rarity.GetPercent() * gem.rarity.GetPercent() * (maxSocketCoins - minSocketCoins) + minSocketCoins);
        }
        return 0;
    }

    private Equipment GetItemSlotEquipment () {
        if (!itemSlot.IsEmpty() && itemSlot.GetItem().itemType == ItemType.Equipment) {
            return (Equipment)itemSlot.GetItem();
        }
        return null;
    }

    private bool HasPotentialSocketedGems () {
        foreach (GemSocket gemSocket in gemSockets) {
            if (gemSocket.HasPotentialSocketedGem()) {
                return true;
            }
        }
        return false;
    }

}
