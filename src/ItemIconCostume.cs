/*
 * Item icon that adds a costume badge, tinted by the costume's rarity, when the item is equipment
 * with a costume.
 */
using UnityEngine;

public class ItemIconCostume : ItemIcon
{
    private CostumeIcon costumeIcon;

    protected override void Awake()
    {
        base.Awake();

        // The badge child is optional; without it, SetCostumeIcon does nothing.
        costumeIcon = transform.Find("CostumeIcon")?.GetComponent<CostumeIcon>();
    }

    public override void SetItem(Item item)
    {
        base.SetItem(item);
        // For a null item, base.SetItem already dispatches to the overridden ClearItem, so the
        // badge ends up hidden either way.
        SetCostumeIcon(item);
    }

    public override void ClearItem()
    {
        base.ClearItem();
        SetCostumeIcon(null);
    }

    private void SetCostumeIcon(Item item)
    {
        if (costumeIcon != null)
        {
            if (item != null)
            {
                // A non-equipment item hides the badge.
                if (item is Equipment)
                {
                    Equipment equipment = (Equipment)item;
                    costumeIcon.SetVisible(equipment.HasCostume);
                    // Rarity is read only when a costume exists.
                    if (equipment.HasCostume)
                    {
                        costumeIcon.SetRarity(equipment.costume.rarity);
                    }
                }
                else
                {
                    costumeIcon.SetVisible(false);
                }
            }
            else
            {
                costumeIcon.SetVisible(false);
            }
        }
    }
}
