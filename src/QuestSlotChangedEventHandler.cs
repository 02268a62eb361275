/// <summary>
/// Callback signature carrying the QuestSlot that changed.
/// </summary>
public delegate void QuestSlotChangedEventHandler(QuestSlot questSlot);
