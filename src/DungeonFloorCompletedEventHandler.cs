/// <summary>
/// Parameterless callback signature for a completed dungeon floor.
/// </summary>
public delegate void DungeonFloorCompletedEventHandler();
