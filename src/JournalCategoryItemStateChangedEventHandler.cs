/// <summary>
/// Callback signature carrying the new JournalCategoryItemState.
/// </summary>
public delegate void JournalCategoryItemStateChangedEventHandler(JournalCategoryItemState state);
