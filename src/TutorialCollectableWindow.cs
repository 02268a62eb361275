/*
 * A tutorial pickup tied to the window toggle button whose tutorialCollectableType equals type.
 */
using UnityEngine;

public class TutorialCollectableWindow : TutorialCollectable
{
    public TutorialCollectableType type;

    private WindowToggleButton windowToggleButton;

    protected override void FindUiComponent()
    {
        // If several buttons match, the last one found wins; with none, the field stays null and
        // visibility calls do nothing.
        foreach (var windowToggleButton in FindObjectsOfType<WindowToggleButton>())
        {
            if (windowToggleButton.tutorialCollectableType == type)
            {
                this.windowToggleButton = windowToggleButton;
            }
        }
    }

    protected override void SetUiComponentVisible(bool visible = true)
    {
        if (windowToggleButton != null)
        {
            if (visible)
            {
                windowToggleButton.SetVisible();
            }
            else
            {
                windowToggleButton.HideInstant();
            }
        }
    }
}
