using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine host's part. It registers the scene builders, loads the first scene (Title, or the one
/// named as the first argument) and runs frames until the game quits or a bounded number of seconds (the second
/// argument, 60 by default) has passed, printing what a player would see (see Report). It reads no input.
/// The game scene is entered as Play on the select screen enters it: with the first saved character, or with a new
/// one, saved at once, when none is saved.
/// </summary>
public static class Program
{
    const float FrameSeconds = 0.02f;

    /// <summary>
    /// Where the saves go, under the working directory.
    /// </summary>
    public const string SaveFolder = "saves";

    const string NewCharacterName = "Hero";

    public static int Main(string[] args)
    {
        string firstScene = args.Length > 0 ? args[0] : Scenes.Title;
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;

        Application.persistentDataPath = Path.GetFullPath(SaveFolder);
        Scenes.RegisterAll();
        if (!Scenes.Builders.ContainsKey(firstScene))
        {
            Console.WriteLine("No scene named " + firstScene + " to load.");
            return 1;
        }

        Report report = new Report(Console.Out);
        if (firstScene == Scenes.Game)
            LoadCharacter(report);
        SceneManager.LoadSceneAsync(firstScene);
        float end = Time.unscaledTime + seconds;
        while (!Application.QuitRequested && Time.unscaledTime < end - FrameSeconds / 2)
        {
            StandIn.Frame(FrameSeconds);
            report.Frame();
        }

        report.Line(Application.QuitRequested ? "The game quit." : "Stopped after " + seconds + " seconds.");
        foreach (string error in StandIn.Errors)
            report.Line("Error: " + error);
        return StandIn.Errors.Count == 0 ? 0 : 2;
    }

    /// <summary>
    /// The character the game scene plays: the first saved one, or a new one saved at once (as the select screen's
    /// Create does).
    /// </summary>
    static void LoadCharacter(Report report)
    {
        List<CharacterSaveDataV3> saved = MemoryCard.GetCharacters();
        if (saved.Count > 0)
        {
            MemoryCard.LoadCharacter(saved[0]);
            report.Line("Playing the saved character " + saved[0].name + ".");
        }
        else
        {
            MemoryCard.LoadCharacter(new CharacterSaveDataV3(NewCharacterName));
            report.Line("No saved character: playing a new one, " + NewCharacterName + ".");
            MemoryCard.Save();
            report.Frame();
        }
    }
}
