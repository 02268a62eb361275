/// <summary>
/// Layer values run 0 to 14 in declaration order; the first eight names follow Unity's built-in
/// layer slots.
/// </summary>
public enum GameLayer
{
    Default,
    TransparentFX,
    IgnoreRaycast,
    BuiltIn3,
    Water,
    UI,
    BuiltIn6,
    BuiltIn7,
    Character,
    Ability,
    Item,
    Debris,
    Interactable,
    CharacterOnly,
    ItemOnly
}
