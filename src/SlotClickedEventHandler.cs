/// <summary>
/// Callback signature carrying the Slot that was clicked.
/// </summary>
public delegate void SlotClickedEventHandler(Slot clickedSlot);
