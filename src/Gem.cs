/*
 * A socketable gem defined by rarity and element, carrying an attribute and an ability effect. It
 * stacks only with gems of equal rarity and element, four stacked gems below Artifact can combine,
 * and IsLesserGem matches gems exactly one rarity lower. Socketed into armor, it adds its
 * attribute scaled by the armor's level and by the rarity gap. On a weapon, it grants an ability
 * effect chance that depends on rarity alone.
 */
using System;
using UnityEngine;

[Serializable]
    public class Gem : Item {
        public Element element;
        public AttributeType attributeType;
        public AbilityEffectName abilityEffectName;

        public const int CountRequiredForCombination = 4;

        public Gem(Sprite sprite, string name, Rarity rarity, int value, Element element, AttributeType attributeType, AbilityEffectName abilityEffectName)
            : base(sprite, name, ItemType.Gem, rarity, value) {
            this.element = element;
            this.attributeType = attributeType;
            this.abilityEffectName = abilityEffectName;
        }

        public override bool CanStack(Item item, bool ignoreStackCount = false) {
            if (base.CanStack(item, ignoreStackCount) && item.itemType == ItemType.Gem) {
                Gem otherGem = (Gem)item;
                return otherGem.rarity == rarity && otherGem.element == element;
            }
            return false;
        }

        public bool IsLesserGem(Item item) {
            if (item.itemType == ItemType.Gem) {
                Gem otherGem = (Gem)item;
                return otherGem.element == element && otherGem.rarity == rarity - 1;
            }
            return false;
        }

        public bool CanCombine() {
            return stackCount >= CountRequiredForCombination && rarity < Rarity.Artifact;
        }

        public override string GetTooltipDetails() {
            string header = "Socket into equipment at the anvil";
            string armor = string.Format("Armor: +{0}", attributeType);
            string weapon = string.Format("Weapon: +{0}% chance to {1}", GetWeaponAbilityEffectChance() * 100f, abilityEffectName);
            return string.Format("{0}\n{1}\n{2}", header, armor, weapon);
        }

        public string GetEquipmentDescription(Equipment equipment) {
            // Any equipment type other than Armor gets the weapon text.
            if (equipment.equipmentType == EquipmentType.Armor) {
                return GetArmorDescription((Armor)equipment);
            } else {
                return GetWeaponDescription();
            }
        }

        public Attributes GetArmorAttributes(Armor armor) {
            Attributes attributes = new Attributes(0, 0, 0, 0, 0);
            int attributeValue = GetArmorAttributeValue(armor);
            attributes.IncrementValue(attributeType, attributeValue);
            return attributes;
        }

        /// <summary>
        /// Percent is the rarity value over Artifact's value, then divided by 5. Common gives
        /// 0.5/5/5 = 0.02 (2%), Epic gives 3/5/5 = 0.12, and Artifact gives 0.2.
        /// </summary>
        public float GetWeaponAbilityEffectChance() {
            return rarity.GetPercent() / 5f;
        }

        private string GetArmorDescription(Armor armor) {
            return string.Format("+{0} {1}", GetArmorAttributeValue(armor), attributeType);
        }

        private string GetWeaponDescription() {
            return string.Format("+{0}% {1}", GetWeaponAbilityEffectChance() * 100f, abilityEffectName);
        }

        /// <summary>
        /// The base attribute for the armor's level is scaled by 1 + (gem rarity - armor rarity)/5
        /// and then truncated. For example, base 10 with an Epic gem on Rare armor gives 10 * 1.2 =
        /// 12, and a Common gem on Artifact armor gives 0.
        /// </summary>
        private int GetArmorAttributeValue(Armor armor) {
            int baseValue = EquipmentFactory.GetAttributeValue(armor.level);
            float differenceScalar = rarity.GetDifferenceScalar(armor.rarity);
            return (int)(baseValue * differenceScalar);
        }

        public override void LoadSprite() {
            sprite = GemFactory.GetSprite(rarity, element);
        }

        /// <summary>
        /// Blends the element color toward white by 1 minus the rarity percent. Artifact shows the
        /// pure element color, while Common sits 90% of the way to white.
        /// </summary>
        public Color GetColor() {
            return element.ToColor(1f) + (Color.white - element.ToColor(1f)) * (1f - rarity.GetPercent());
        }
    }
