/// <summary>
/// Music zones: Town, Dungeon, Boss and Arena.
/// </summary>
public enum MusicZone
{
    Town,
    Dungeon,
    Boss,
    Arena
}
