/*
 * Keeps a shadow Text and a coloured Text in step: text and visibility changes apply to both,
 * while colour changes touch only the front text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowText : MonoBehaviour
{
    private Text textShadow;
    private Text textColor;

    private void Awake()
    {
        var texts = GetComponentsInChildren<Text>();

        // Child Texts come in hierarchy order, so the first is the shadow and the second the
        // coloured front text. With fewer than two, both stay null and every setter does nothing.
        if(texts.Length >= 2)
        {
            textShadow = texts[0];
            textColor = texts[1];
        }
    }

    public void SetText(string text)
    {
        if(textColor != null)
        {
            textColor.text = text;
        }

        if(textShadow != null)
        {
            textShadow.text = text;
        }
    }

    public void SetColor(Color color)
    {
        if(textColor != null)
        {
            textColor.color = color;
        }
    }

    public void SetEnabled(bool enabled = true)
    {
        if(textColor != null)
        {
            textColor.enabled = enabled;
        }

        if(textShadow != null)
        {
            textShadow.enabled = enabled;
        }
    }
}
