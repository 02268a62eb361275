/// <summary>
/// Callback signature carrying a level as an int.
/// </summary>
public delegate void LevelChangedEventHandler(int level);
