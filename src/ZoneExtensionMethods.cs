/// <summary>
/// Maps each Zone to the MusicZone of the same name; any other value falls back to the Town music.
/// </summary>
public static class ZoneExtensionMethods
{
    public static MusicZone ToAudioZone(this Zone zone)
    {
        switch (zone)
        {
            case Zone.Arena:
                return MusicZone.Arena;
            case Zone.Dungeon:
                return MusicZone.Dungeon;
            case Zone.Town:
                return MusicZone.Town;
            default:
                return MusicZone.Town;
        }
    }
}
