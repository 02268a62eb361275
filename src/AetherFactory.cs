/*
 * Builds aether items for an element, given directly or rolled from a chooser, and caches one
 * sprite per element for them. The cache is filled from the Resources folder named after the
 * aether material type when the first sprite is needed. Names join an element adjective with the
 * type, and each aether is worth 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AetherFactory {
    private static Dictionary<Element, Sprite> sprites = new Dictionary<Element, Sprite>();

    private static readonly Dictionary<Element, string> names = new Dictionary<Element, string>() {
        { Element.Fire, "Molten" },
        { Element.Water, "Glacial" },
        { Element.Nature, "Noxious" },
        { Element.Shadow, "Chaotic" },
        { Element.Spirit, "Brilliant" },
    };

    public static Aether GetAether(ElementProbabilityChooser elementChooser) {
        return GetAether(elementChooser.Roll());
    }

    public static Aether GetAether(Element element) {
        Sprite sprite = GetSprite(element);
        string name = GetName(element);
        int value = GetValue();
        return new Aether(sprite, name, value, element);
    }

    public static void LoadSprites() {
        Sprite[] sprites = Resources.LoadAll<Sprite>(MaterialType.Aether.ToString());
        foreach (Sprite sprite in sprites) {
            // Each underscore-separated part of the sprite name is tried as an element, ignoring
            // case, and the first part that parses is mapped. An ArgumentException is caught,
            // whether it comes from a part that does not parse or from Add on an element already
            // mapped, so the first sprite found for each element is kept.
            string[] nameParts = sprite.name.Split('_');
            foreach (string namePart in nameParts) {
                try {
                    Element element = EnumHelper.Parse<Element>(namePart, true);
                    AetherFactory.sprites.Add(element, sprite);
                    break;
                } catch (ArgumentException) { }
            }
        }
    }

    public static Sprite GetSprite(Element element) {
        // The cache is filled only while it is empty. An element with no matching sprite therefore
        // throws KeyNotFoundException at the lookup instead of triggering a reload.
        if (sprites.Count == 0) {
            LoadSprites();
        }
        return sprites[element];
    }

    private static string GetName(Element element) {
        string elementName = GetElementName(element);
        return string.Format("{0} {1}", elementName, MaterialType.Aether);
    }

    private static string GetElementName(Element element) {
        if (names.ContainsKey(element)) {
            return names[element];
        }
        return element.ToString();
    }

    private static int GetValue() {
        return 1;
    }

    public static int GetAverageSpawnValue() {
        return GetValue();
    }
}
