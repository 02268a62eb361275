/*
 * Serialized base for per-item save data; new data starts Undiscovered unless another state is
 * passed.
 */
using System;

[Serializable]
public abstract class JournalCategoryItemData
{
    public JournalCategoryItemState state;

    public JournalCategoryItemData(JournalCategoryItemState state = JournalCategoryItemState.Undiscovered)
    {
        this.state = state;
    }
}
