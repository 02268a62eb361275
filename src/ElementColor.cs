/*
 * Serializable pairs linking an Element to one color or a color array.
 */
using UnityEngine;

[System.Serializable]
public class ElementColor
{
    public Element element;
    public Color color;
}

[System.Serializable]
public class ElementColors
{
    public Element element;
    public Color[] colors;
}
