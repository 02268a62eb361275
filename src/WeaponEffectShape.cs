/*
 * Per slot and weapon type ranges for effect position and particle shape scale, blended by rarity.
 */
using UnityEngine;

[System.Serializable]
public class WeaponEffectShape
{
    public EquipmentSlot equipmentSlot;
    public WeaponType weaponType;
    public Vector2 minPosition;
    public Vector3 minShape;
    public Vector2 maxPosition;
    public Vector3 maxShape;

    public Vector2 GetPosition(Rarity rarity)
    {
        // Linear blend: a percent of 0.5 between (0,0) and (2,4) gives (1,2).
        return minPosition + (maxPosition - minPosition) * rarity.GetPercent();
    }

    public Vector3 GetShape(Rarity rarity)
    {
        return minShape + (maxShape - minShape) * rarity.GetPercent();
    }
}
