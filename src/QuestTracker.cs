/*
 * Lists accepted quests. AddQuest clones the entry prefab under the Quests child, fills its
 * description from the slot's quest and subscribes the entry to that slot's changes, which the
 * entry uses to update or remove itself.
 */
using UnityEngine;

public class QuestTracker : MonoBehaviour
{
    public QuestTrackerEntry questTrackerEntry;

    private Transform questsTransform;

    private void Awake()
    {
        questsTransform = transform.Find("Quests");
    }

    public void AddQuest(QuestSlot questSlot)
    {
        QuestTrackerEntry questTrackerEntryInstance = Instantiate(questTrackerEntry, questsTransform);
        questTrackerEntryInstance.SetDescription(questSlot.Quest.GetTrackerDescription());

        //Allow quest tracker entry to get updates from this quest slot
        questSlot.OnQuestSlotChanged += new QuestSlotChangedEventHandler(questTrackerEntryInstance.OnQuestSlotChanged);
    }
}
