/// <summary>
/// Enemy movement types: Walker, the zero default, or Flyer.
/// </summary>
public enum EnemyMovementType
{
    Walker,
    Flyer
}
