/// <summary>
/// Enemy classes Regular, Elite and Boss, with Regular as the default.
/// </summary>
public enum EnemyClass
{
    Regular,
    Elite,
    Boss
}
