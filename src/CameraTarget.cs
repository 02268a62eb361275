/// <summary>
/// Camera targets: the Player, the zero default, or a FreeTarget.
/// </summary>
public enum CameraTarget
{
    Player,
    FreeTarget
}
