/*
 * Holds the three Text components for one attribute's player, equipment and effect values. Each is
 * the child with the same name under its column panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEquipmentAttributeText
{
    public Text playerValue, equipmentValue, effectsValue;

    public PlayerEquipmentAttributeText(string name, Transform playerValueTransform, Transform equipmentValueTransform, Transform effectsValueTransform)
    {
        playerValue = GetTextComponent(name, playerValueTransform);
        equipmentValue = GetTextComponent(name, equipmentValueTransform);
        effectsValue = GetTextComponent(name, effectsValueTransform);
    }

    private Text GetTextComponent(string name, Transform t)
    {
        // Throws when the panel has no child of that name, since Find then returns null.
        return t.Find(name).GetComponent<Text>();
    }
}
