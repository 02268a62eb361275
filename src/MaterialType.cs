/// <summary>
/// Material types: Mineral, the zero default, and Aether.
/// </summary>
public enum MaterialType
{
    Mineral,
    Aether,
}
