/// <summary>
/// Parameterless callback signature for an arena button click.
/// </summary>
public delegate void ArenaButtonClickedEventHandler();
