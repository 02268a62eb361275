/// <summary>
/// Serializable factions: Good as 0 and Evil as 1.
/// </summary>
[System.Serializable]
public enum Faction
{
    Good,
    Evil
}
