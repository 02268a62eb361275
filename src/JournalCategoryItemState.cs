/// <summary>
/// Journal entry states Undiscovered, NewDiscovery and Discovered, valued 0 to 2.
/// </summary>
public enum JournalCategoryItemState
{
    Undiscovered,
    NewDiscovery,
    Discovered
}
