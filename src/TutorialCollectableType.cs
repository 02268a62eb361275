/// <summary>
/// Tutorial collectables: Inventory, Equipment and Journal.
/// </summary>
public enum TutorialCollectableType
{
    Inventory,
    Equipment,
    Journal
}
