/// <summary>
/// Twelve block types; Air is zero, and Gem comes after Invalid.
/// </summary>
public enum BlockType
{
    Air,
    Dirt,
    Plant,
    Stone,
    Water,
    Mineral,
    Bedrock,
    Ladder,
    Platform,
    Background,
    Invalid,
    Gem
}
