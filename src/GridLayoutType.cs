/// <summary>
/// Grid layouts: normal 3x3 to 5x5 floors, boss floors, and TestFloor.
/// </summary>
public enum GridLayoutType
{
    NormalFloor3x3,
    NormalFloor4x4,
    NormalFloor5x5,
    BossFloor1x16,
    BossFloor16x1,
    BossFloor,
    TestFloor
}
