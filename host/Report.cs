using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the host prints: one line for each thing a player would see: a scene loaded, a save slot listed, a
/// notification, a transition or sign message, a dialog line once it is typed out, and each save written. It looks
/// at the game's own objects and the save folder after every frame.
/// </summary>
public class Report
{
    readonly TextWriter output;
    readonly HashSet<CharacterSave> slots = new HashSet<CharacterSave>();
    byte[] savedContents;
    Notification notification;
    int notificationsShown;
    bool transitionMessageShown;
    bool signShown;
    string dialogLine;

    public Report(TextWriter output)
    {
        this.output = output;
        savedContents = SaveFolderContents();
        SceneManager.sceneLoaded += (scene, mode) => Line("Scene loaded: " + scene.name);
    }

    public void Line(string text)
    {
        output.WriteLine(text);
    }

    /// <summary>
    /// Prints what the last frame showed for the first time.
    /// </summary>
    public void Frame()
    {
        Saves();
        Slots();
        Notifications();
        Messages();
        DialogLines();
    }

    /// <summary>
    /// A save is seen by what the save folder holds (file times are too coarse for saves made close together).
    /// </summary>
    void Saves()
    {
        byte[] saves = SaveFolderContents();
        if (!saves.AsSpan().SequenceEqual(savedContents))
        {
            savedContents = saves;
            CharacterSaveDataV3 character = MemoryCard.LoadedCharacter;
            Line(character == null ? "Save written." : "Save written: " + Describe(character));
        }
    }

    static byte[] SaveFolderContents()
    {
        List<byte> contents = new List<byte>();
        foreach (string file in Directory.GetFiles(Application.persistentDataPath))
            contents.AddRange(File.ReadAllBytes(file));
        return contents.ToArray();
    }

    static string Describe(CharacterSaveDataV3 character)
    {
        string played = character.GetPlayTimeString();
        return character.name + ", level " + character.level + ", progress " + character.GetProgressString()
            + ", played " + (played.Length > 0 ? played : "under a minute");
    }

    void Slots()
    {
        foreach (CharacterSave slot in UnityEngine.Object.FindObjectsOfType<CharacterSave>())
            if (slot.SaveData != null && slots.Add(slot))
                Line("Save slot: " + Describe(slot.SaveData));
    }

    /// <summary>
    /// A notification is seen when it wipes open, and each countdown number when it pops.
    /// </summary>
    void Notifications()
    {
        Notification current = Notification.Instance;
        if (current == null)
            return;
        if (current != notification)
        {
            notification = current;
            notificationsShown = 0;
        }
        Animator animator = current.GetComponent<Animator>();
        int shown = animator.GetTriggerCount("WipeOpen") + animator.GetTriggerCount("Pop");
        if (shown > notificationsShown)
        {
            notificationsShown = shown;
            string text = current.transform.Find("TextPanel").GetComponent<Text>().text;
            if (!string.IsNullOrEmpty(text))
                Line("Notification: " + text);
        }
    }

    /// <summary>
    /// The transition overlay's message (the dungeon world) and a sign's message, when they open.
    /// </summary>
    void Messages()
    {
        TransitionOverlay overlay = TransitionOverlay.Instance;
        bool shown = overlay != null && overlay.GetComponent<Animator>().GetBool("ShowMessage");
        if (shown && !transitionMessageShown)
            Line("Transition message: " + TextOf(overlay.transform.Find("Message")));
        transitionMessageShown = shown;

        Message sign = UnityEngine.Object.FindObjectOfType<Message>();
        shown = sign != null && sign.GetComponent<Animator>().GetBool("Open");
        if (shown && !signShown)
            Line("Sign: " + TextOf(sign.transform.Find("Window/Text")));
        signShown = shown;
    }

    /// <summary>
    /// A dialog line is printed once it is typed out: the icon turns to its idle mark.
    /// </summary>
    void DialogLines()
    {
        Dialog dialog = Dialog.Instance;
        if (dialog == null || !dialog.GetComponent<Animator>().GetBool("Open"))
        {
            dialogLine = null;
            return;
        }
        Transform panel = dialog.transform.Find("Window/Panel");
        string text = TextOf(panel.Find("TextPanel/DialogText"));
        if (TextOf(panel.Find("IconPanel/IconText")) == ">" && text.Length > 0 && text != dialogLine)
        {
            dialogLine = text;
            Line("Dialog: " + TextOf(panel.Find("TextPanel/NameText")) + " " + text);
        }
    }

    /// <summary>
    /// The front text of a ShadowText (its last Text).
    /// </summary>
    static string TextOf(Transform shadowText)
    {
        Text[] texts = shadowText.GetComponentsInChildren<Text>(true);
        return texts.Length > 0 ? texts[texts.Length - 1].text ?? string.Empty : string.Empty;
    }
}
