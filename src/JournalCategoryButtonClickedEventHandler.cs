/// <summary>
/// Callback signature carrying the clicked JournalCategory.
/// </summary>
public delegate void JournalCategoryButtonClickedEventHandler(JournalCategory journalCategory);
