using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine host's part. It registers the scene builders, loads the first scene (Title, or the one
/// named as the first argument) and runs frames until the game quits or a bounded number of game seconds has passed.
/// </summary>
public static class Program
{
    const float FrameSeconds = 0.02f;

    public static int Main(string[] args)
    {
        string firstScene = args.Length > 0 ? args[0] : Scenes.Title;
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;

        Application.persistentDataPath = Path.GetFullPath("saves");
        Scenes.RegisterAll();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);

        if (!Scenes.Builders.ContainsKey(firstScene))
        {
            Console.WriteLine("No scene named " + firstScene + " to load.");
            return 1;
        }
        SceneManager.LoadSceneAsync(firstScene);
        float end = Time.unscaledTime + seconds;
        while (!Application.QuitRequested && Time.unscaledTime < end)
            StandIn.Frame(FrameSeconds);
        Console.WriteLine(Application.QuitRequested ? "The game quit." : "Stopped after " + seconds + " seconds.");
        return StandIn.Errors.Count == 0 ? 0 : 2;
    }
}
