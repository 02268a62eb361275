/*
 * Adds a text label, found at the child "ValueText", to the eased ProgressBar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarText : ProgressBar
{
    private ShadowText text;

    protected override void Awake()
    {
        base.Awake();
        text = transform.Find("ValueText").GetComponent<ShadowText>();
    }

    public void SetText(string text)
    {
        this.text.SetText(text);
    }
}
