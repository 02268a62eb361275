using UnityEngine;

/// <summary>
/// The game scene: what stays loaded while the zones (Town, Dungeon, Arena) load and unload beside it: the game
/// manager, the camera and sound, the player, the HUD, the overlays and every window.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The zone GameManager loads first (the host's and the tests' choice; the game's is the Town).
    /// </summary>
    public static Zone StartZone = Zone.Town;

    public static void Build()
    {
        GameObject ui = Make.UiRoot("Canvas");
        CoreParts.Build(ui);
        PlayerParts.Build(ui);
        // The grid editor's toggle button shares the inventory's tutorial type (the enum's first); it comes first, so
        // the tutorial, which keeps the last button of its type it finds, reveals the inventory's.
        WorldParts.Build(ui);
        ItemParts.Build(ui);
        ZoneParts.Build(ui);
        TownWindows.Build(ui);
        TownScene.BuildWindows(ui);
    }
}
