/*
 * Shows a character's equipped items and their particle effects on the body's sprite renderers.
 * Awake finds the renderers by fixed child paths and groups them per equipment slot, with hands
 * and feet each driving a left and a right renderer. UpdateEquipment sets each slot's sprite and
 * first destroys every effect object, so weapon and equipment effects have to be added again after
 * each update. Effects are instances parented under a slot's renderers, which is how they are
 * later found and destroyed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Wardrobe : MonoBehaviour
{
    private SpriteRenderer head;
    private SpriteRenderer chest;
    private SpriteRenderer waist;
    private SpriteRenderer legs;
    private SpriteRenderer leftHand;
    private SpriteRenderer rightHand;
    private SpriteRenderer leftFoot;
    private SpriteRenderer rightFoot;
    private SpriteRenderer mainHand;
    private SpriteRenderer offhand;
    /// <summary>
    /// Maps a slot to every renderer that shows it; every method here skips slots with no entry.
    /// </summary>
    private Dictionary<PlayerEquipmentSlot, SpriteRenderer[]> equipmentSlotSpriteRenderers;
    private Direction direction;

    public WeaponEffectShape[] weaponEffectShapes;

    private void Awake()
    {
        // Transform.Find returns null for a missing child, so a changed hierarchy makes Awake
        // throw here or on the lines below.
        Transform body = transform.Find("Body");
        Transform hands = body.Find("Hands");
        head = body.Find("Head").Find("Head").GetComponent<SpriteRenderer>();
        chest = body.Find("Body").Find("Chest").GetComponent<SpriteRenderer>();
        waist = body.Find("Body").Find("Waist").GetComponent<SpriteRenderer>();
        legs = body.Find("Body").Find("Legs").GetComponent<SpriteRenderer>();
        leftHand = hands.Find("LeftHand").Find("Hands").GetComponent<SpriteRenderer>();
        rightHand = hands.Find("RightHand").Find("Hands").GetComponent<SpriteRenderer>();
        leftFoot = body.Find("LeftFoot").Find("Feet").GetComponent<SpriteRenderer>();
        rightFoot = body.Find("RightFoot").Find("Feet").GetComponent<SpriteRenderer>();
        // The main hand renderer lives under RightHand and the off hand renderer under LeftHand.
        mainHand = hands.Find("RightHand").Find("MainHand").GetComponent<SpriteRenderer>();
        offhand = hands.Find("LeftHand").Find("OffHand").GetComponent<SpriteRenderer>();

        equipmentSlotSpriteRenderers = new Dictionary<PlayerEquipmentSlot, SpriteRenderer[]>()
        {
            { PlayerEquipmentSlot.Head, new SpriteRenderer[]{ head } },
            { PlayerEquipmentSlot.Chest, new SpriteRenderer[]{ chest } },
            { PlayerEquipmentSlot.Waist, new SpriteRenderer[]{ waist } },
            { PlayerEquipmentSlot.Legs, new SpriteRenderer[]{ legs } },
            { PlayerEquipmentSlot.Hands, new SpriteRenderer[]{ leftHand, rightHand } },
            { PlayerEquipmentSlot.Feet, new SpriteRenderer[]{ leftFoot, rightFoot } },
            { PlayerEquipmentSlot.MainHand, new SpriteRenderer[]{ mainHand } },
            { PlayerEquipmentSlot.OffHand, new SpriteRenderer[]{ offhand } }
        };
    }

    public void UpdateEquipment(PlayerEquipment equipment)
    {
        // A null equipment leaves both sprites and effects as they were.
        if (equipment == null) return;
        // Effects from earlier calls are removed here, so callers must add effects after this
        // method, not before.
        ClearEquipmentEffects();
        foreach (PlayerEquipmentSlot equipmentSlot in Enum.GetValues(typeof(PlayerEquipmentSlot)))
        {
            Equipment equippedItem = equipment.GetEquippedItem(equipmentSlot);

            // Slots without renderers are skipped, though their item is still looked up.
            if (equipmentSlotSpriteRenderers.ContainsKey(equipmentSlot))
            {
                foreach (SpriteRenderer spriteRenderer in equipmentSlotSpriteRenderers[equipmentSlot])
                {
                    SetEquipmentSprite(equippedItem, spriteRenderer);
                }
            }
        }
    }

    private void SetEquipmentSprite(Equipment equipment, SpriteRenderer spriteRenderer)
    {
        // An empty slot clears the sprite so the previous item no longer shows.
        if (equipment == null)
        {
            spriteRenderer.sprite = null;
        }
        else
        {
            spriteRenderer.sprite = equipment.ActiveSprite;
        }
    }

    public void AddWeaponEffect(PlayerEquipmentSlot equipmentSlot, Weapon weapon, WeaponEffectObject[] effects)
    {
        if (equipmentSlotSpriteRenderers.ContainsKey(equipmentSlot))
        {
            // Clears this slot first, including objects added by AddEquipmentEffect, so repeated
            // calls replace effects instead of stacking them.
            ClearEquipmentEffect(equipmentSlot);
            foreach (SpriteRenderer spriteRenderer in equipmentSlotSpriteRenderers[equipmentSlot])
            {
                // One instance per effect per renderer, so a two-renderer slot gets two of each.
                foreach (WeaponEffectObject effect in effects)
                {
                    GameObject effectObject = Instantiate(effect.effect, spriteRenderer.transform);
                    ParticleSystem particleSystem = effectObject.GetComponent<ParticleSystem>();
                    ParticleSystem.ShapeModule shapeModule = particleSystem.shape;
                    ParticleSystem.EmissionModule emissionModule = particleSystem.emission;
                    // MinMaxCurve is a struct copy, so the scaled rate only takes effect once it
                    // is assigned back to the emission module.
                    ParticleSystem.MinMaxCurve rateOverTime = emissionModule.rateOverTime;
                    // With no matching entry a default shape is used whose vectors are all zero,
                    // giving zero scale at the renderer's origin.
                    WeaponEffectShape effectShape = GetEffectShape(weapon);
                    shapeModule.scale = effectShape.GetShape(weapon.rarity);
                    // Strength multiplies the prefab's constant emission rate; a rate of 10 with
                    // strength 3 gives 30.
                    rateOverTime.constant *= effect.strength;
                    emissionModule.rateOverTime = rateOverTime;
                    effectObject.transform.localPosition = effectShape.GetPosition(weapon.rarity);
                }
            }
        }
    }

    public void AddEquipmentEffect(PlayerEquipmentSlot equipmentSlot, GameObject effect)
    {
        // Unlike AddWeaponEffect, nothing is cleared first, so each call adds more instances.
        if (equipmentSlotSpriteRenderers.ContainsKey(equipmentSlot))
        {
            foreach (SpriteRenderer spriteRenderer in equipmentSlotSpriteRenderers[equipmentSlot])
            {
                Instantiate(effect, spriteRenderer.transform);
            }
        }
    }

    private void ClearEquipmentEffects()
    {
        foreach (PlayerEquipmentSlot equipmentSlot in Enum.GetValues(typeof(PlayerEquipmentSlot)))
        {
            ClearEquipmentEffect(equipmentSlot);
        }
    }

    private void ClearEquipmentEffect(PlayerEquipmentSlot equipmentSlot)
    {
        if (equipmentSlotSpriteRenderers.ContainsKey(equipmentSlot))
        {
            foreach (SpriteRenderer spriteRenderer in equipmentSlotSpriteRenderers[equipmentSlot])
            {
                // Destroy is deferred to the end of the frame, so destroying while iterating the
                // children works, but the old objects still exist until then. Every child is
                // removed, not only effects.
                foreach (Transform child in spriteRenderer.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

    private WeaponEffectShape GetEffectShape(Weapon weapon)
    {
        if (weapon != null)
        {
            foreach (WeaponEffectShape weaponEffectShape in this.weaponEffectShapes)
            {
                // Both slot and weapon type must match; the first matching entry in
                // weaponEffectShapes wins.
                if (weaponEffectShape.equipmentSlot == weapon.equipmentSlot && weaponEffectShape.weaponType == weapon.weaponType)
                {
                    return weaponEffectShape;
                }
            }
        }
        return new WeaponEffectShape();
    }

    public void SetEffectDirection(Direction direction)
    {
        if (this.direction != direction)
        {
            this.direction = direction;
            foreach (SpriteRenderer[] spriteRenderers in equipmentSlotSpriteRenderers.Values)
            {
                foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    foreach (Transform child in spriteRenderer.gameObject.transform)
                    {
                        float xSign = Mathf.Sign(child.localScale.x);
                        float directionSign = Mathf.Sign((float)direction.Value());
                    }
                }
            }
        }
    }
}
