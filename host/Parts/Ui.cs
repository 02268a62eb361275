using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI pieces many scenes share, built the way the game's widgets find them.
/// </summary>
public static class Ui
{
    /// <summary>
    /// A ShadowText at a child path: its first child Text is the shadow, the second the front.
    /// </summary>
    public static ShadowText ShadowText(this GameObject parent, string path)
    {
        GameObject go = parent.Child(path);
        go.At<Text>("Shadow");
        go.At<Text>("Text");
        return go.Add<ShadowText>();
    }

    public static Button Button(this GameObject parent, string path)
    {
        GameObject go = parent.Child(path);
        go.Add<Image>();
        return go.Add<Button>();
    }

    public static Image Image(this GameObject parent, string path)
    {
        return parent.At<Image>(path);
    }

    /// <summary>
    /// The frame every Window finds: Window/Panel/TopPanel/RightPanel/CloseButton. Returns the panel.
    /// </summary>
    public static GameObject WindowFrame(this GameObject window)
    {
        window.Button("Window/Panel/TopPanel/RightPanel/CloseButton");
        return window.Child("Window/Panel");
    }

    /// <summary>
    /// A collection of silent placeholder clips, as the inspector's RandomAudioClipCollection asset.
    /// </summary>
    public static RandomAudioClipCollection Sounds(string name, int count = 1)
    {
        return Make.Prefab<RandomAudioClipCollection>(name, go => go.Add<RandomAudioClipCollection>(c =>
        {
            c.audioClips = new AudioClip[count];
            for (int i = 0; i < count; i++)
                c.audioClips[i] = Make.Clip(name + i);
        }));
    }

    /// <summary>
    /// A left click on an object, as the pointer would deliver it.
    /// </summary>
    public static void Click(this Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
    }
}
