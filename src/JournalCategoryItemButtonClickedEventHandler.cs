/// <summary>
/// Callback signature carrying the clicked JournalCategoryItem.
/// </summary>
public delegate void JournalCategoryItemButtonClickedEventHandler(JournalCategoryItem journalCategoryItem);
