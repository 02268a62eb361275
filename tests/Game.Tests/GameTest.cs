using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh stand-in with the host's scenes, a seeded Random, no loaded character and a save
/// folder of its own; and the player's ways into the game.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StandIn.Reset();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = saveFolder;
        MemoryCard.LoadCharacter(null);
        GameScene.StartZone = Zone.Town;
        Scenes.RegisterAll();
    }

    public virtual void Dispose()
    {
        StandIn.Reset();
        MemoryCard.LoadCharacter(null);
        if (Directory.Exists(saveFolder))
            Directory.Delete(saveFolder, true);
    }

    /// <summary>
    /// Loads a scene alone and runs until it has started.
    /// </summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(scene).isLoaded, 5f), scene + " did not load");
        StandIn.Frame();
    }

    /// <summary>
    /// Plays a character (a new, tutorial-free one by default) in the game scene, as Play on the select screen does,
    /// and runs until the start zone has loaded and started.
    /// </summary>
    protected static Player Play(CharacterSaveDataV3 character = null, Zone zone = Zone.Town)
    {
        MemoryCard.LoadCharacter(character ?? new CharacterSaveDataV3("Tester") { newGame = false });
        GameScene.StartZone = zone;
        Load(Scenes.Game);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(zone.ToString()).isLoaded, 10f), zone + " did not load");
        StandIn.Run(0.1f);
        return Find<Player>();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Presses an input button for one frame.
    /// </summary>
    protected static void Press(string button)
    {
        Input.SetButton(button, true);
        StandIn.Frame();
        Input.SetButton(button, false);
        StandIn.Frame();
    }

    /// <summary>
    /// Delivers a physics message (OnTriggerEnter2D, OnCollisionEnter2D, ...) as the physics engine would.
    /// </summary>
    protected static void Touch(Component target, string message, object other)
    {
        target.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
    }
}
