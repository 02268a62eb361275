/*
 * Helpers over the Element enum. They fix a progression order of Nature, Water, Shadow, Spirit and
 * Fire, with Void after it as the final-boss element, and map each element to a display color and
 * a sprite-name code. ToValue, GetNextElement and GetPreviousElement all walk that same order.
 * Values outside their switches fall back to Nature, or to white for colors.
 */
using System;
using UnityEngine;

public static class ElementExtensionMethods
{
    /// <summary>
    /// Void is the element whose tiers belong to the final boss.
    /// </summary>
    public const Element finalBossElement = Element.Void;
    public const Element minStandardElement = Element.Nature;
    public const Element maxStandardElement = Element.Fire;

    /// <summary>
    /// The five regular elements in progression order, with Void left out; Nature and Fire are its
    /// first and last entries, matching the min and max constants above.
    /// </summary>
    public static readonly Element[] standardElements = new Element[] { Element.Nature, Element.Water, Element.Shadow, Element.Spirit, Element.Fire };

    private static readonly Color voidColor = new Color(0.69f, 0.69f, 0.69f);
    private static readonly Color fireColor = new Color(1f, 0f, 0f);
    private static readonly Color waterColor = new Color(0f, 0.44f, 0.87f);
    private static readonly Color natureColor = new Color(0.12f, 1f, 0f);
    private static readonly Color shadowColor = new Color(0.64f, 0.21f, 0.93f);
    private static readonly Color spiritColor = new Color(1f, 0.75f, 0f);

    /// <summary>
    /// Position in the progression, from Nature 0 up to Void 5; any other value gives 0.
    /// </summary>
    public static int ToValue(this Element element)
    {
        switch(element)
        {
            case Element.Nature:    return 0;
            case Element.Water:     return 1;
            case Element.Shadow:    return 2;
            case Element.Spirit:    return 3;
            case Element.Fire:      return 4;
            case Element.Void:      return 5;
        }

        return 0;
    }

    /// <summary>
    /// Steps forward in the progression: Fire leads to Void, and Void or any other value wraps to
    /// Nature.
    /// </summary>
    public static Element GetNextElement(this Element element)
    {
        switch (element)
        {
            case Element.Nature:    return Element.Water;
            case Element.Water:     return Element.Shadow;
            case Element.Shadow:    return Element.Spirit;
            case Element.Spirit:    return Element.Fire;
            case Element.Fire:      return Element.Void;
        }

        return Element.Nature;
    }

    /// <summary>
    /// Steps back: Nature stays on Nature rather than wrapping, and Void steps back to Fire.
    /// </summary>
    public static Element GetPreviousElement(this Element element)
    {
        switch (element)
        {
            case Element.Nature: return Element.Nature;
            case Element.Water: return Element.Nature;
            case Element.Shadow: return Element.Water;
            case Element.Spirit: return Element.Shadow;
            case Element.Fire: return Element.Spirit;
            case Element.Void: return Element.Fire;
        }

        return Element.Nature;
    }

    /// <summary>
    /// Fixed display color per element, or white for values outside the switch.
    /// </summary>
    public static Color ToColor(this Element element, float alpha = 1f)
    {
        switch (element)
        {
            case Element.Fire:      return fireColor;
            case Element.Water:     return waterColor;
            case Element.Nature:    return natureColor;
            case Element.Shadow:    return shadowColor;
            case Element.Spirit:    return spiritColor;
            case Element.Void:      return voidColor;
        }

        return Color.white;
    }

    /// <summary>
    /// Two-letter code searched for in sprite names; Void and any other value take the default
    /// code.
    /// </summary>
    private static string ToColorString(this Element element)
    {
        switch (element)
        {
            case Element.Fire:      return "rx";
            case Element.Water:     return "bx";
            case Element.Nature:    return "gx";
            case Element.Shadow:    return "px";
            case Element.Spirit:    return "yx";
            default:                return "bl";
        }
    }

    /// <summary>
    /// Case-insensitive substring test, e.g. Fire matches a sprite named Gem_RX_01 because its
    /// lowered name contains rx.
    /// </summary>
    public static bool IsFoundIn(this Element element, string spriteName)
    {
        return spriteName.ToLower().Contains(element.ToColorString().ToLower());
    }

    public static bool IsFinalBoss(this Element element) { return element == finalBossElement; }

    /// <summary>
    /// Next's upper bound is exclusive, so any of the five standard elements can come out and Void
    /// never does.
    /// </summary>
    public static Element RandomStandardElement(System.Random random)
    {
        return standardElements[random.Next(0, standardElements.Length)];
    }
}
