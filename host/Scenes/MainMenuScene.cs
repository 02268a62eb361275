/*
 * Builds the character select scene: an orthographic camera tagged MainCamera and a UI root
 * holding the character list, the delete dialog and the new-character panel. The root also carries
 * the MainMenu component, which knows the Game scene and the save slot prefab, and the patch notes
 * viewer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene: the character select screen with its save slots, the delete confirmation and the patch notes.
/// </summary>
public static class MainMenuScene
{
    public static CharacterSave CharacterSavePrefab()
    {
        // A slot prefab with name, level, progress and time texts and delete and play buttons.
        // CharacterSave is added after these parts and is what the method returns.
        return Make.UiPrefab("CharacterSave", slot =>
        {
            slot.ShadowText("LeftPanel/NameText");
            slot.ShadowText("LeftPanel/DetailPanel/LevelPanel/LevelText");
            slot.ShadowText("LeftPanel/DetailPanel/ProgressPanel/ProgressText");
            slot.ShadowText("LeftPanel/DetailPanel/TimePanel/TimeText");
            slot.Button("RightPanel/DeleteButton");
            slot.Button("RightPanel/PlayButton");
            slot.Add<CharacterSave>();
        }).GetComponent<CharacterSave>();
    }

    public static void Build()
    {
        // The MainCamera tag is what Camera.main looks for.
        Make.Root("Main Camera").Add<Camera>(c => c.orthographic = true).gameObject.tag = "MainCamera";
        GameObject menu = Make.UiRoot("MainMenu");
        menu.Child("CharacterList");
        GameObject delete = menu.Child("DeleteCharacter");
        delete.At<InputField>("Panel/InputField");
        delete.Button("Panel/ButtonPanel/BackButton");
        delete.Button("Panel/ButtonPanel/DeleteButton");
        delete.Add<Animator>();
        delete.Add<DeleteCharacter>();
        menu.At<InputField>("NewCharacterPanel/NameInputField");
        menu.Button("NewCharacterPanel/CreateButton");
        menu.Add<MainMenu>(m =>
        {
            // Scenes.Game is the key GameScene.Build is registered under in Scenes.Builders.
            m.gameSceneName = Scenes.Game;
            m.characterSavePrefab = CharacterSavePrefab();
        });

        GameObject patchNotes = menu.Child("PatchNotesViewer");
        // The notes overlay starts inactive.
        patchNotes.Child("Overlay").Inactive();
        patchNotes.Button("ButtonPanel/NotesButton");
        patchNotes.Add<PatchNotesViewer>();
    }
}
