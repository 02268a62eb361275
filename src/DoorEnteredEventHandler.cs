/// <summary>
/// Callback signature carrying the Door that was entered.
/// </summary>
public delegate void DoorEnteredEventHandler(Door door);
