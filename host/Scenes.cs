using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes the host can load, by name: each builds its objects from the game's own components, as the engine would
/// load them from scene files (which are not part of the project).
/// </summary>
public static class Scenes
{
    public const string Title = "Title";
    public const string MainMenu = "MainMenu";
    public const string Game = "Game";
    public const string Town = "Town";
    public const string Dungeon = "Dungeon";
    public const string Arena = "Arena";

    /// <summary>
    /// The builders of every scene, registered with the stand-in's scene manager.
    /// </summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
    {
        { Title, TitleScene.Build },
        { MainMenu, MainMenuScene.Build },
        { Game, GameScene.Build },
        { Town, TownScene.Build },
        { Dungeon, DungeonScene.Build },
        { Arena, ArenaScene.Build }
    };

    /// <summary>
    /// Registers every scene, and sets the project setting their colliders rest on: Physics 2D queries skip triggers.
    /// </summary>
    public static void RegisterAll()
    {
        foreach (var scene in Builders)
            SceneManager.Register(scene.Key, scene.Value);
        Physics2D.queriesHitTriggers = false;
    }
}
