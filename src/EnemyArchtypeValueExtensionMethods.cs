public static class EnemyArchtypeValueExtensionMethods
{
    /// <summary>
    /// Stat markers lit in the journal: low lights 1, average 2 and high 3.
    /// </summary>
    public static int ToMarkerCount(this EnemyArchtypeValue value)
    {
        return (int)value + 1;
    }
}
