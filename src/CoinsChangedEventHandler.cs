/// <summary>
/// Callback signature carrying a coin count as an int.
/// </summary>
public delegate void CoinsChangedEventHandler(int coins);
