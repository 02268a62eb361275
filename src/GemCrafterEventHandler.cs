/// <summary>
/// Parameterless callback signature for gem crafter events.
/// </summary>
public delegate void GemCrafterEventHandler();
