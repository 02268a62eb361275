/// <summary>
/// Two window callbacks: one carries the new alert visibility flag, the other signals closing.
/// </summary>
public delegate void WindowAlertEventHandler(bool alertVisible);

public delegate void WindowClosedEventHandler();
