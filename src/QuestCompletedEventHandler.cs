/// <summary>
/// Callback signature carrying the QuestTier of a completed quest.
/// </summary>
public delegate void QuestCompletedEventHandler(QuestTier questTier);
