public static class EnemyArchtypeExtensionMethods
{
    /// <summary>
    /// Species follow the archetypes in declaration order, one each from WeakTank on, so the 38
    /// archetypes after Default get the 38 species. Default and StrongTank, past the last species,
    /// read as Unknown.
    /// </summary>
    public static EnemyName ToEnemyName(this EnemyArchtype archtype)
    {
        int index = (int)archtype - 1;
        return index >= 0 && index < (int)EnemyName.Unknown ? (EnemyName)index : EnemyName.Unknown;
    }
}
