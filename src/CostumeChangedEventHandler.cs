/// <summary>
/// Parameterless callback signature raised when a costume changes.
/// </summary>
public delegate void CostumeChangedEventHandler();
