/// <summary>
/// Confirmation responses; None is zero, so an unset value reads None.
/// </summary>
public enum ConfirmationResponse
{
    None,
    Cancel,
    Confirm
}
