/// <summary>
/// Callback signature carrying the Item now held by the cursor.
/// </summary>
public delegate void CursorItemChangedEventHandler(Item item);
