/*
 * Anvil window with one central item slot whose contents decide which crafting panel appears.
 * Equipment opens the socketer with its sockets loaded, gems open the gem combiner, and mineral
 * materials open the mineral combiner. Each item change first runs ClearPanels, which makes every
 * panel hand back pending items and hide. It then shows the matching panel, or the instructions
 * message when the slot is empty. Craft events from the gem combiner and the socketer play a sound
 * and start the anvil hit animation.
 */
using UnityEngine;

public class GemCrafter : InteractableWindow<GemCrafterAnvil> {

    public AudioClip craftSound;

    private GemCrafterItemSlot itemSlot;
    private MineralCombiner mineralCombiner;
    private GemCombiner gemCombiner;
    private GemSocketer gemSocketer;
    private GemCrafterPanel[] panels;
    private Transform messagePanel;
    private Transform instructionsMessage;
    private Transform notEnoughGemsMessage;
    private Transform noGemSocketsMessage;

    protected override void Awake () {
        base.Awake();
        Transform middlePanel = windowPanel.Find("MiddlePanel");
        itemSlot = middlePanel.Find("ItemSlot").GetComponent<GemCrafterItemSlot>();
        mineralCombiner = middlePanel.Find("MineralCombiner").GetComponent<MineralCombiner>();
        gemCombiner = middlePanel.Find("GemCombiner").GetComponent<GemCombiner>();
        gemSocketer = middlePanel.Find("GemSocketer").GetComponent<GemSocketer>();
        panels = new GemCrafterPanel[] { gemSocketer, gemCombiner, mineralCombiner };
        messagePanel = middlePanel.Find("Messages");
        instructionsMessage = messagePanel.Find("InstructionText");
        notEnoughGemsMessage = messagePanel.Find("NotEnoughGemsText");
        noGemSocketsMessage = messagePanel.Find("NoGemSocketsText");
        gemCombiner.OnCraft += OnCraft;
        gemSocketer.OnCraft += OnCraft;
        itemSlot.OnItemChanged(ItemChanged);
    }

    private void Start () {
        // All panels start hidden before any item is placed.
        ClearPanels();
    }

    private void ItemChanged () {
        ClearPanels();
        if (!itemSlot.IsEmpty()) {
            Item item = itemSlot.GetItem();
            SetMessagePanelVisible(false);
            // The town anvil object shows the placed item's sprite, and it is given null again
            // when the slot empties.
            TownInteractable.SetItem(item.sprite);
            if (item.itemType == ItemType.Equipment) {
                gemSocketer.SetVisible(true);
                gemSocketer.SetGemSockets((Equipment)item);
            }
            else if (item.itemType == ItemType.Gem) {
                gemCombiner.SetVisible(true);
            }
            else if (item.itemType == ItemType.Material) {
                mineralCombiner.SetVisible(true);
            }
        }
        else {
            TownInteractable.SetItem(null);
            SetMessagePanelVisible();
        }
    }

    private void ClearPanels () {
        foreach (GemCrafterPanel panel in panels) {
            panel.ClearGemSockets();
            panel.SetVisible(false);
        }
    }

    /// <summary>
    /// When shown, exactly one message child is active, picked by message; the default arguments
    /// show the instructions text.
    /// </summary>
    private void SetMessagePanelVisible (bool visible = true, GemCrafterMessage message = GemCrafterMessage.Default) {
        messagePanel.gameObject.SetActive(visible);
        if (visible) {
            instructionsMessage.gameObject.SetActive(message == GemCrafterMessage.Default);
            notEnoughGemsMessage.gameObject.SetActive(message == GemCrafterMessage.NotEnoughGems);
            noGemSocketsMessage.gameObject.SetActive(message == GemCrafterMessage.NoGemSockets);
        }
    }

    private void OnCraft () {
        AudioSourceManager.Instance.PlayOneShot(craftSound);
        // The anvil hit runs as a coroutine owned by this window.
        StartCoroutine(TownInteractable.PlayerHitAnvil());
    }

}
