/// <summary>
/// Three tags: Player, Block and Breakable.
/// </summary>
public enum GameTag
{
    Player,
    Block,
    Breakable
}
