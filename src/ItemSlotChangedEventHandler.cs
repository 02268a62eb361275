/// <summary>
/// Parameterless callback signature raised when an item slot changes.
/// </summary>
public delegate void ItemSlotChangedEventHandler();
