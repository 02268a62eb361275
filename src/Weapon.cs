/*
 * Models a weapon as equipment with damage, weapon type, speed and attack type, and turns speed
 * and slot into the numbers other code scales by. DamagePerSecond divides damage by the value
 * WeaponSpeed.GetValue maps each speed to. The extension methods convert speeds and slots into
 * damage scalars and into ability-object scale and offset.
 */
using System;

using UnityEngine;

[Serializable]
public class Weapon : Equipment
{
    public int damage;
    public WeaponType weaponType;
    public WeaponSpeed speed;
    public WeaponAttackType attackType;

    public const int minDamage = 1;
    public const int maxDamage = 1000;

    public const float ZeroSpeed = 0.0f;
    public const float FastSpeed = 0.5f;
    public const float AverageSpeed = 0.75f;
    public const float SlowSpeed = 1f;

    public const float oneHandScalar = 1;
    public const float mainHandScalar = 2f;

    public Weapon(Sprite sprite, string name, Rarity rarity, int value, int level, EquipmentSlot equipmentSlot, Attributes attributes,
        Gem[] gemSockets, int damage, WeaponType weaponType, WeaponSpeed speed, WeaponAttackType attackType)
        : base(sprite, name, rarity, value, level, EquipmentType.Weapon, equipmentSlot, attributes, gemSockets)
    {
        this.damage = damage;
        this.weaponType = weaponType;
        this.speed = speed;
        this.attackType = attackType;
    }

    /// <summary>
    /// Divides damage by the speed value, so faster weapons deal more per second: damage 30 gives
    /// 60 at Fast (0.5), 40 at Average (0.75) and 30 at Slow (1). None returns 0 instead of
    /// dividing by zero.
    /// </summary>
    public float DamagePerSecond
    {
        get
        {
            if (speed != WeaponSpeed.None)
                return damage / speed.GetValue();
            else
                return 0;
        }
    }

    /// <summary>
    /// Calls the base loader first, then sets sprite from WeaponFactory's lookup by rarity, slot,
    /// weapon type and spriteName, so the weapon lookup wins over anything the base assigned.
    /// </summary>
    public override void LoadSprite()
    {
        base.LoadSprite();
        sprite = WeaponFactory.GetSprite(rarity, equipmentSlot, weaponType, spriteName);
    }

    /// <summary>
    /// Averages over the full maxGemSocketsPerEquipment count and treats an empty or missing socket
    /// as white. With three sockets and one gem whose color is red, (red + white + white) / 3 gives
    /// (1, 0.67, 0.67, 1). Starting from Color.clear keeps alpha a true average too.
    /// </summary>
    public Color GetAverageGemColor()
    {
        Color averageColor = Color.clear;

        Func<Gem, Color> getColor = new Func<Gem, Color>((Gem gem) =>
        {
            return gem != null ? gem.GetColor() : Color.white;
        });

        for (int i = 0; i < maxGemSocketsPerEquipment; i++)
            averageColor += gemSockets.Length > i ? getColor(gemSockets[i]) : Color.white;

        averageColor /= maxGemSocketsPerEquipment;

        return averageColor;
    }
}

public static class WeaponExtensionMethods
{
    public static float GetValue(this WeaponSpeed speed)
    {
        switch (speed)
        {
            case WeaponSpeed.Fast:
                return Weapon.FastSpeed;
            case WeaponSpeed.Average:
                return Weapon.AverageSpeed;
            case WeaponSpeed.Slow:
                return Weapon.SlowSpeed;
            default:
                return Weapon.ZeroSpeed;
        }
    }

    /// <summary>
    /// The scalar to be applied to weapon damage. Basically a speed-based alternative to damage per second.
    /// </summary>
    public static float GetScalar(this WeaponSpeed speed, bool normalize = false)
    {
        // Without normalizing, Fast is 1 and slower speeds grow (Average 1.5, Slow 2). Normalized,
        // Slow is 1 and faster speeds shrink (Fast 0.5, Average 0.75). None gives 0 either way.
        if (!normalize)
            return speed.GetValue() / WeaponSpeed.Fast.GetValue();
        else
            return speed.GetValue() / WeaponSpeed.Slow.GetValue();
    }

    /// <summary>
    /// MainHand scores 2 and every other slot 1, armor slots included; normalizing divides by the
    /// MainHand value, giving 1 and 0.5.
    /// </summary>
    public static float GetScalar(this EquipmentSlot equipmentSlot, bool normalize = false)
    {
        float gross = equipmentSlot == EquipmentSlot.MainHand ? Weapon.mainHandScalar : Weapon.oneHandScalar;
        if (normalize)
            gross = gross / Weapon.mainHandScalar;
        return gross;
    }

    /// <summary>
    /// None collapses to 0, while any unlisted speed falls back to Fast's scale of 1.
    /// </summary>
    public static float ToAbilityObjectScale(this WeaponSpeed speed)
    {
        switch (speed)
        {
            case WeaponSpeed.Fast:
                return 1f;
            case WeaponSpeed.Average:
                return 1.33f;
            case WeaponSpeed.Slow:
                return 1.78f;
            case WeaponSpeed.None:
                return 0f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// None and any unlisted speed both get Fast's offset of 0.
    /// </summary>
    public static float ToAbilityObjectOffset(this WeaponSpeed speed)
    {
        switch (speed)
        {
            case WeaponSpeed.Fast:
                return 0f;
            case WeaponSpeed.Average:
                return 0.15f;
            case WeaponSpeed.Slow:
                return 0.35f;
            case WeaponSpeed.None:
                return 0f;
            default:
                return 0f;
        }
    }
}
