/// <summary>
/// Warning kinds: AbilityNotReady, CantDoThat and MustLandFirst.
/// </summary>
public enum WarningType
{
    AbilityNotReady,
    CantDoThat,
    MustLandFirst
}
