/// <summary>
/// Saved journal state for an enemy, keyed by its archtype and starting Undiscovered.
/// </summary>
[System.Serializable]
public class JournalCategoryItemDataEnemy : JournalCategoryItemData
{
    public EnemyArchtype enemyArchtype;

    public JournalCategoryItemDataEnemy(EnemyArchtype enemyArchtype) : base(JournalCategoryItemState.Undiscovered)
    {
        this.enemyArchtype = enemyArchtype;
    }
}
