/// <summary>
/// Parameterless callback signature for a click on empty canvas space.
/// </summary>
public delegate void CanvasEmptySpaceClicked();
