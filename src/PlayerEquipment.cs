/*
 * Equipment window that binds one UI slot per PlayerEquipmentSlot value and shows totals derived
 * from what is equipped: average rarity and level, player, equipment and effect values per
 * attribute, damage, and weapon element chances. Every slot change goes through EquipmentChanged.
 * It keeps the off hand empty beside a main-hand-only item, notifies equipmentChanged subscribers,
 * recomputes the cached weapon elements and refreshes the text; while open, the window also
 * refreshes every frame. Opening subscribes to the cursor's item changes to highlight slots that
 * accept the held item, and closing unsubscribes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerEquipment : Window
{
    /// <summary>
    /// Raised with the changed slot, after ValidateEquipment and before the totals are recomputed.
    /// </summary>
    public EquipmentChangedEventHandler equipmentChanged;

    public Color positiveColor, negativeColor;

    private Player player;

    private Cursor cursor;

    /// <summary>
    /// Keyed by enum value; each entry's UI object is found under the slot panel by the name
    /// "&lt;value&gt;Slot".
    /// </summary>
    private Dictionary<PlayerEquipmentSlot, UIPlayerEquipmentSlot> equipmentSlots;

    private Dictionary<AttributeType, PlayerEquipmentAttributeText> attributesText;

    private Dictionary<Element, Text> elementsText;

    private Text equipmentLevelText, equipmentRarityText, damageText;

    /// <summary>
    /// Cached by EquipmentChanged; it starts empty, so every element text reads 0% until the first
    /// change.
    /// </summary>
    private Dictionary<Element, float> weaponElements;

    /// <summary>
    /// Slots whose items count toward damage and element chances, checked main hand first.
    /// </summary>
    private readonly PlayerEquipmentSlot[] weaponSlots =
        new PlayerEquipmentSlot[2] { PlayerEquipmentSlot.MainHand, PlayerEquipmentSlot.OffHand };

    protected override void Awake()
    {
        base.Awake();

        // FindObjectOfType returns the first active Player found, and the Cursor below is found
        // the same way.
        player = FindObjectOfType<Player>();

        cursor = FindObjectOfType<Cursor>();

        Transform bottomPanel = windowPanel.Find("BottomPanel");
        Transform slotPanel = bottomPanel.Find("Slots");
        Transform miscInfoPanel = bottomPanel.Find("MiscInfo");
        Transform weaponInfoPanel = bottomPanel.Find("WeaponInfo");
        Transform leftWeaponValuePanel = weaponInfoPanel.Find("LeftValuePanel");
        Transform rightWeaponValuePanel = weaponInfoPanel.Find("RightValuePanel");
        Transform attributesInfoPanel = bottomPanel.Find("AttributesInfo");
        Transform effectsValuePanel = attributesInfoPanel.Find("EffectsValuePanel");
        Transform equipmentValuePanel = attributesInfoPanel.Find("EquipmentValuePanel");
        Transform playerValuePanel = attributesInfoPanel.Find("PlayerValuePanel");

        equipmentSlots = new Dictionary<PlayerEquipmentSlot, UIPlayerEquipmentSlot>();

        // Every enum value needs a matching "<value>Slot" child; otherwise Find returns null and
        // the GetComponent call throws here.
        foreach (PlayerEquipmentSlot playerEquipmentSlot in Enum.GetValues(typeof(PlayerEquipmentSlot)))
        {
            UIPlayerEquipmentSlot uiEquipmentSlot = slotPanel
                .Find(string.Format("{0}Slot", playerEquipmentSlot)).GetComponent<UIPlayerEquipmentSlot>();

            uiEquipmentSlot.equipmentChanged += EquipmentChanged;

            equipmentSlots.Add(playerEquipmentSlot, uiEquipmentSlot);
        }

        attributesText = new Dictionary<AttributeType, PlayerEquipmentAttributeText>();

        foreach (AttributeType attributeType in Enum.GetValues(typeof(AttributeType)))
        {
            attributesText.Add(attributeType, new PlayerEquipmentAttributeText(
                string.Format("{0}Text", attributeType), playerValuePanel, equipmentValuePanel, effectsValuePanel));
        }

        // Only these five elements get a text; RefreshAttributes shows 0% for any element missing
        // from weaponElements.
        elementsText = new Dictionary<Element, Text>()
        {
            { Element.Fire, leftWeaponValuePanel.Find("FireText").GetComponent<Text>() },
            { Element.Water, leftWeaponValuePanel.Find("WaterText").GetComponent<Text>() },
            { Element.Nature, rightWeaponValuePanel.Find("NatureText").GetComponent<Text>() },
            { Element.Shadow, rightWeaponValuePanel.Find("ShadowText").GetComponent<Text>() },
            { Element.Spirit, rightWeaponValuePanel.Find("SpiritText").GetComponent<Text>() },
        };

        weaponElements = new Dictionary<Element, float>();

        equipmentLevelText = miscInfoPanel.Find("EquipmentLevelPanel")
            .Find("ValueText").GetComponent<Text>();

        equipmentRarityText = miscInfoPanel.Find("EquipmentRarityPanel")
            .Find("ValueText").GetComponent<Text>();

        damageText = leftWeaponValuePanel.Find("DamageText").GetComponent<Text>();

        // Fills the text once at startup, before Start closes the window.
        RefreshAttributes();
    }

    void Start()
    {
        SetOpen(false);
    }

    /// <summary>
    /// Refreshing every frame while open keeps the player-derived columns current even when no
    /// equipment changes.
    /// </summary>
    void Update()
    {
        if (IsOpen())
        {
            RefreshAttributes();
        }
    }

    public override void SetOpen(bool visible = true)
    {
        base.SetOpen(visible);

        if (visible)
        {
            // The subscription exists only while the window is visible; the immediate call sets
            // highlights for an item the cursor already holds.
            cursor.OnItemChanged += CursorItemChanged;
            CursorItemChanged(cursor.GetSelectedItem());
        }
        else
        {         
            cursor.OnItemChanged -= CursorItemChanged;
        }
    }

    private void CursorItemChanged(Item item)
    {
        // Starts empty, so with no held item or a non-equipment item every highlight is turned
        // off.
        List<PlayerEquipmentSlot> equipmentSlot = new List<PlayerEquipmentSlot>();

        if (item != null && item.itemType == ItemType.Equipment)
        {
            Equipment equipment = (Equipment)item;
            equipmentSlot = GetValidPlayerEquipmentSlots(equipment.equipmentSlot);
        }

        foreach (var playerEquipmentSlot in equipmentSlots.Values)
        {
            playerEquipmentSlot.SetHighlightVisible(equipmentSlot.Contains(playerEquipmentSlot.playerEquipmentSlot));
        }
    }

    private void EquipmentChanged(PlayerEquipmentSlot slot)
    {
        // Validation runs first, so subscribers and the totals see the slots after any forced
        // unequip.
        ValidateEquipment(slot);

        if (equipmentChanged != null)
        {
            equipmentChanged(slot);
        }

        weaponElements = GetWeaponElements();
        
        RefreshAttributes();
    }

    private void ValidateEquipment(PlayerEquipmentSlot slot)
    {
        // A main-hand-only item excludes the off hand: equipping the off hand returns the
        // main-hand item to the player, and equipping the main hand returns the off-hand item. A
        // OneHand item in the main hand triggers neither.
        if (!equipmentSlots[PlayerEquipmentSlot.MainHand].IsEmpty() &&
            equipmentSlots[PlayerEquipmentSlot.MainHand].GetItem().equipmentSlot == EquipmentSlot.MainHand)
        {
            if (slot == PlayerEquipmentSlot.OffHand)
            {
                Unequip(PlayerEquipmentSlot.MainHand);
            }
            else if (slot == PlayerEquipmentSlot.MainHand)
            {
                Unequip(PlayerEquipmentSlot.OffHand);
            }
        }
    }

    private void Unequip(PlayerEquipmentSlot slot)
    {
        // Missing or empty slots are skipped; the item goes back through the cursor before the
        // slot is cleared.
        if (equipmentSlots.ContainsKey(slot) && !equipmentSlots[slot].IsEmpty())
        {
            cursor.TryGiveItemToPlayer(equipmentSlots[slot].GetItem());
            equipmentSlots[slot].ClearItem();
        }
    }

    private void RefreshAttributes()
    {
        equipmentRarityText.text = PercentToString(GetEquipmentRarityPercent());
        equipmentLevelText.text = GetEquipmentAverageLevel().ToString("0.##");

        Attributes equipmentAttributes = GetEquipmentAttributes();
        ScaledAttributes playerAttributes = player.GetModifiedAttributes();
        // Effect values are the modified attributes minus the unmodified ones, so they hold only
        // what the modifiers add or remove.
        ScaledAttributes effectAttributes = playerAttributes - player.GetUnmodifiedAttributes();

        foreach (AttributeType attributeType in Enum.GetValues(typeof(AttributeType)))
        {
            if (attributesText.ContainsKey(attributeType))
            {
                attributesText[attributeType].playerValue.text = playerAttributes.GetAttributeString(attributeType);
                attributesText[attributeType].equipmentValue.text = GetEquipmentAttributeString(equipmentAttributes.GetValue(attributeType));
                attributesText[attributeType].effectsValue.text = GetEffectAttributeString(effectAttributes.GetValue(attributeType), 
                    effectAttributes.GetAttributeString(attributeType));
                // A zero effect gets the negative colour, but its text is empty, so nothing shows.
                attributesText[attributeType].effectsValue.color = GetEffectAttributeColor(effectAttributes.GetValue(attributeType));
            }
        }

        // Damage uses the modified Crit and Power values; GetEquipmentDamage applies them to the
        // weapon damage.
        damageText.text = GetEquipmentDamage(playerAttributes.GetValue(AttributeType.Crit), playerAttributes.GetValue(AttributeType.Power))
            .ToString("0.#");

        foreach (var kvp in elementsText)
        {
            float value = weaponElements.ContainsKey(kvp.Key) ? weaponElements[kvp.Key] : 0;
            // The percent format multiplies by 100, so 0.125 shows as "12.5%".
            kvp.Value.text = value.ToString("0.##%");
        }
    }

    /// <summary>
    /// Zero gives an empty string; a positive value gets a "+" prefix, for example 3 gives "+3",
    /// and a negative value gets no prefix.
    /// </summary>
    private string GetEffectAttributeString(float value, string valueString)
    {
        if (value != 0)
        {
            string sign = value > 0 ? "+" : string.Empty;

            return string.Format("{0}{1}", sign, valueString);
        }

        return string.Empty;
    }

    private Color GetEffectAttributeColor(float value)
    {
        return value > 0 ? positiveColor : negativeColor;
    }

    /// <summary>
    /// GetItems and SetItems both walk equipmentSlots in the same enumeration order, so an array
    /// from here restores into the same slots.
    /// </summary>
    public Equipment[] GetItems()
    {
        int index = 0;
        Equipment[] items = new Equipment[equipmentSlots.Count];

        foreach (var kvp in equipmentSlots)
        {
            items[index] = kvp.Value.GetItem();
            index++;
        }

        return items;
    }

    /// <summary>
    /// A null array is ignored, and null entries or entries past the array's end leave their slots
    /// unchanged; one EquipmentChanged call on MainHand then validates and refreshes everything.
    /// </summary>
    public void SetItems(Equipment[] equipment)
    {
        if (equipment != null)
        {
            int index = 0;

            foreach (var kvp in equipmentSlots)
            {
                if (index < equipment.Length && equipment[index] != null)
                {
                    kvp.Value.SetItem(equipment[index]);
                }

                index++;
            }

            EquipmentChanged(PlayerEquipmentSlot.MainHand);
        }
    }

    public Equipment GetEquippedItem(PlayerEquipmentSlot slot)
    {
        if (equipmentSlots.ContainsKey(slot))
        {
            return equipmentSlots[slot].GetItem();
        }

        return null;
    }

    /// <summary>
    /// Sums the attributes of every filled slot, starting from all zeros.
    /// </summary>
    public Attributes GetEquipmentAttributes()
    {
        Attributes attributes = new Attributes(0, 0, 0, 0, 0);

        foreach (var slot in equipmentSlots.Values)
        {
            if (!slot.IsEmpty())
            {
                attributes += slot.GetItem().GetAttributes();
            }
        }

        return attributes;
    }

    /// <summary>
    /// Collects, in dictionary order, the slots whose UI accepts this item slot type.
    /// </summary>
    public List<PlayerEquipmentSlot> GetValidPlayerEquipmentSlots(EquipmentSlot equipmentSlot)
    {
        List<PlayerEquipmentSlot> playerEquipmentSlots = new List<PlayerEquipmentSlot>();

        foreach (var slot in equipmentSlots.Values)
        {
            if (slot.IsValidEquipmentSlot(equipmentSlot))
            {
                playerEquipmentSlots.Add(slot.playerEquipmentSlot);
            }
        }

        return playerEquipmentSlots;
    }

    /// <summary>
    /// Extends the valid slots so weapon items are compared across both hands; other item types get
    /// the valid list unchanged.
    /// </summary>
    public List<PlayerEquipmentSlot> GetComparablePlayerEquipmentSlots(EquipmentSlot equipmentSlot)
    {
        List<PlayerEquipmentSlot> playerEquipmentSlots = GetValidPlayerEquipmentSlots(equipmentSlot);

        // Add and Order PlayerEquipmentSlot.OffHand to and from PlayerEquipmentSlot.MainHand Items    
        if (equipmentSlot == EquipmentSlot.MainHand)
        {
            playerEquipmentSlots.Add(PlayerEquipmentSlot.OffHand);
        }
        else if (equipmentSlot == EquipmentSlot.OffHand)
        {
            playerEquipmentSlots.Insert(0, PlayerEquipmentSlot.MainHand);
        }

        return playerEquipmentSlots;
    }

    /// <summary>
    /// Divisor for the averages: one less when a main-hand-only item is equipped, since
    /// ValidateEquipment keeps the off hand empty then.
    /// </summary>
    private int ActiveEquipmentSlots
    {
        get { return MainHandWeaponEquipped ? 7 : 8; }
    }

    private bool MainHandWeaponEquipped
    {
        get
        {
            return !equipmentSlots[PlayerEquipmentSlot.MainHand].IsEmpty() &&
                  equipmentSlots[PlayerEquipmentSlot.MainHand].GetItem().equipmentSlot == EquipmentSlot.MainHand;
        }
    }

    private float GetEquipmentRarityPercent()
    {
        float value = 0;

        foreach (var slot in equipmentSlots.Values)
        {
            if (!slot.IsEmpty())
            {
                value += slot.GetItem().GetRarityPercentGemSockets();
            }
        }

        // Example: rarity values 0.5 and 0.3 with no main-hand-only item give 0.8 / 8 = 0.1, which
        // PercentToString shows as "10%".
        return value / ActiveEquipmentSlots;
    }

    private float GetEquipmentAverageLevel()
    {
        float value = 0;

        foreach (var slot in equipmentSlots.Values)
        {
            if (!slot.IsEmpty())
            {
                value += slot.GetItem().level;
            }
        }

        // Empty slots still count in the divisor: levels 10 and 20 with no main-hand-only item
        // give 30 / 8 = 3.75.
        return value / ActiveEquipmentSlots;
    }

    private float GetEquipmentDamage(float crit, float power)
    {
        float value = 0;

        foreach (var playerEquipmentSlot in weaponSlots)
        {
            Equipment equipment = GetEquippedItem(playerEquipmentSlot);

            if (equipment != null)
            {
                // Beside an off-hand item the main hand swings alone, at twice the dps that TryGetDps
                // gives a one-hander: the off hand adds the main hand's dps once more.
                value += equipment.equipmentSlot == EquipmentSlot.OffHand ? value : EquipmentFactory.TryGetDps(GetEquippedItem(playerEquipmentSlot));
            }
        }

        // Crit scales the whole sum as a fraction: base 10, weapon 20, power 5 and crit 0.2 give
        // 35 * 1.2 = 42.
        return (player.BaseDamagePerSecond + value + power) * (1 + crit);
    }

    private Dictionary<Element, float> GetWeaponElements()
    {
        // Every element starts at zero, so the += below never hits a missing key.
        Dictionary<Element, float> elements = new Dictionary<Element, float>();

        foreach (Element element in Enum.GetValues(typeof(Element)))
        {
            elements.Add(element, 0);
        }

        foreach (var playerEquipmentSlot in weaponSlots)
        {
            Equipment equipment = GetEquippedItem(playerEquipmentSlot);

            if (equipment != null)
            {
                // Each socketed gem adds its effect chance, scaled by its item's slot type, to its
                // own element; empty sockets are skipped.
                foreach (var gem in equipment.gemSockets)
                {
                    if (gem != null)
                    {
                        elements[gem.element] += gem.GetWeaponAbilityEffectChance() * equipment.equipmentSlot.
                            GetScalar(false);
                    }
                }
            }
        }

        return elements;
    }

    private string PercentToString(float percent)
    {
        return string.Format("{0}%", (percent * 100).ToString("0.##"));
    }

    /// <summary>
    /// Only positive totals are shown, with a "+"; zero or negative gives an empty string.
    /// </summary>
    private string GetEquipmentAttributeString(int value)
    {
        if (value > 0)
        {
            return string.Format("+{0}", value);
        }

        return string.Empty;
    }
}
