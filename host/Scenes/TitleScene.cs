using UnityEngine;

/// <summary>
/// The Title scene: the credits and title sequence, then the character select screen.
/// </summary>
public static class TitleScene
{
    public static void Build()
    {
        Make.Root("Main Camera").Add<Camera>(c => c.orthographic = true).gameObject.tag = "MainCamera";
        Make.UiRoot("Title").Add<Animator>().gameObject.Add<Title>(t =>
        {
            t.sequenceDelay = 1f;
            t.nextSceneName = Scenes.MainMenu;
        });
    }
}
