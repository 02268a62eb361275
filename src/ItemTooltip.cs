/*
 * Fills a Unity UI tooltip from an item. SetItem first calls Clear, which hides the name, level
 * and value and destroys the rows built for the previous item, then rebuilds them. Awake caches
 * the child elements by name, so it must run before SetItem or Clear. Detail, attribute and gem
 * socket rows are cloned from their prefabs into their containers, and the name's color comes from
 * the rarityColors table. Only equipment gets a level, attributes and sockets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemTooltip : MonoBehaviour
{
    public Item item;
    public GameObject detail;
    public GameObject attribute;
    public GameObject gemSocket;
    public RarityColor[] rarityColors;

    // The tooltip stuff
    Text itemName;
    Text level;
    RectTransform details;
    RectTransform attributes;
    RectTransform gemSockets;
    RectTransform value;

    /// <summary>
    /// Each lookup needs a direct child with that exact name; if one is missing, Find returns null
    /// and the GetComponent call throws.
    /// </summary>
    void Awake(){
        itemName = transform.Find("Name").GetComponent<Text>();
        level = transform.Find("Level").GetComponent<Text>();
        details = transform.Find("Details").GetComponent<RectTransform>();
        attributes = transform.Find("Attributes").GetComponent<RectTransform>();
        gemSockets = transform.Find("GemSockets").GetComponent<RectTransform>();
        value = transform.Find("Value").GetComponent<RectTransform>();
    }

    public void SetItem(Item item){
        // Clear must run before the assignment below because it sets item to null; for a null item
        // the tooltip just stays emptied.
        Clear();
        this.item = item;
        if(item == null){
            return;
        }

        // Set item name
        SetItemName(item.itemName, item.rarity, item.stackCount);

        // Set value
        SetValue(item.value.ToString());

        // Set details
        if (item.itemType == ItemType.Equipment){
            // We've already checked this, it's safe to cast as this.
            Equipment equipment = (Equipment)item;

            // Level
            SetItemLevel(equipment.level);

            // Attributes
            SetAttributes(equipment.attributes);

            // Sockets
            SetGemSockets(equipment);

            // Equipment tooltip stuff
            if (equipment.equipmentType == EquipmentType.Armor){
                // Armor shows only its slot, with an empty right column.
                Armor armor = (Armor)equipment;
                AddDetail($"{armor.equipmentSlot}", "");
            }else if (equipment.equipmentType == EquipmentType.Weapon){
                Weapon weapon = (Weapon)equipment;
                AddDetail($"{weapon.equipmentSlot}", $"{weapon.weaponType}");
                // The damage and speed row appears only for weapons whose attack type is not None.
                if (weapon.attackType != WeaponAttackType.None){
                    AddDetail($"{weapon.damage} Damage", $"{weapon.speed}");
                }
            }
        }else{
            // Non-equipment items list their type name, and their level text stays hidden because
            // Clear disabled it.
            AddDetail($"{item.itemType}","");
            
            // Details
            if (item.itemType == ItemType.Gem || item.itemType == ItemType.Material || item.itemType == ItemType.Recipe){
                AddDetail(item.GetTooltipDetails(), "");
            }

        }
    }

    public void Clear(){
        item = null;

        // Text elements
        itemName.enabled = false;
        level.enabled = false;

        // Details
        foreach(Transform child in details.transform){
            // Unity's Destroy takes effect at the end of the frame, not at once.
            Destroy(child.gameObject);
        }

        // Attributes
        foreach(Transform child in attributes.transform){
            Destroy(child.gameObject);
        }

        // Gem Sockets
        foreach(Transform child in gemSockets.transform){
            Destroy(child.gameObject);
        }

        value.gameObject.SetActive(false);
    }

    public void SetVisible(bool visible = true){
        gameObject.SetActive(visible);
    }

    // Tooltip Stuff
    void SetItemName(string itemName, Rarity rarity, int stackCount){
        // The stack suffix is appended to the name, so "Arrow" with a stackCount of 20 reads
        // "Arrow (20)".
        this.itemName.text = $"{itemName}{GetStackCountString(stackCount)}";
        this.itemName.color = GetRarityColor(rarity);
        this.itemName.enabled = true;
    }

    void SetItemLevel(int level){
        this.level.text = $"Level {level}";
        this.level.enabled = true;
    }

    void AddDetail(string leftText, string rightText=""){
        GameObject newDetail = Instantiate(detail, details);
        newDetail.transform.Find("Left").GetComponent<Text>().text = leftText;
        newDetail.transform.Find("Right").GetComponent<Text>().text = rightText;
    }

    void SetAttributes(Attributes attributes){
        // Only positive values get a row, always in the order health, armor, crit, dodge, power; a
        // health of 10 reads "+10 Health".
        if (attributes.health > 0){
            AddAttribute(attributes.health, AttributeType.Health);
        }
        if (attributes.armor > 0){
            AddAttribute(attributes.armor, AttributeType.Armor);
        }
        if (attributes.crit > 0){
            AddAttribute(attributes.crit, AttributeType.Crit);
        }
        if (attributes.dodge > 0){
            AddAttribute(attributes.dodge, AttributeType.Dodge);
        }
        if (attributes.power > 0){
            AddAttribute(attributes.power, AttributeType.Power);
        }
    }

    void SetGemSockets(Equipment equipment){
        // Every socket entry gets a row; a null entry leaves the row as the prefab makes it, while
        // a filled one gets the gem's sprite and a description computed for this equipment.
        foreach(Gem equippedGem in equipment.gemSockets){
            GameObject gemSocket = Instantiate(this.gemSocket, this.gemSockets);
            if (equippedGem != null){
                Image gemSprite = gemSocket.transform.Find("Socket").transform.Find("Gem").GetComponent<Image>();
                Text itemText = gemSocket.transform.Find("Text").GetComponent<Text>();
                gemSprite.enabled = true;
                gemSprite.sprite = equippedGem.sprite;            
                itemText.text = equippedGem.GetEquipmentDescription(equipment);
            }
        }
    }

    void AddAttribute(int attributeValue, AttributeType attributeType){
        GameObject newAttribute = Instantiate(attribute, attributes);
        newAttribute.GetComponent<Text>().text = $"+{attributeValue} {attributeType.ToString()}";
    }

    void SetValue(string value){
        this.value.transform.Find("Text").GetComponent<Text>().text = value;
        // Clear hid this panel, so it is shown again here.
        this.value.gameObject.SetActive(true);
    }

    Color GetRarityColor(Rarity rarity){
        // The first entry with a matching rarity wins; with no match, or an empty array, the name
        // is white.
        foreach(RarityColor rarityColor in this.rarityColors){
            if (rarityColor.rarity == rarity){
                return rarityColor.color;
            }
        }
        return Color.white;
    }

    string GetStackCountString(int stackCount){
        // Counts of 1 or less, including 0 and negatives, add no suffix.
        if (stackCount <= 1)
            return string.Empty;
        return $" ({stackCount})";
    }
}
