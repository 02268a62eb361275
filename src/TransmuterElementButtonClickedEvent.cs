/// <summary>
/// Callback signature carrying the Element whose transmuter button was clicked.
/// </summary>
public delegate void TransmuterElementButtonClickedEvent(Element element);
