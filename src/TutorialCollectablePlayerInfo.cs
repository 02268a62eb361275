/*
 * A tutorial pickup whose UI component is the scene's PlayerInfo panel; visibility calls do
 * nothing if no panel was found.
 */
using UnityEngine;

public class TutorialCollectablePlayerInfo : TutorialCollectable
{
    private PlayerInfo playerInfo;

    protected override void FindUiComponent()
    {
        playerInfo = FindObjectOfType<PlayerInfo>();
    }

    protected override void SetUiComponentVisible(bool visible = true)
    {
        if (playerInfo != null)
        {
            playerInfo.SetVisible(visible);
        }
    }
}
