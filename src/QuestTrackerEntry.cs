using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tracker line that follows a quest slot and removes itself when the quest is cleared or
/// returns to Available.
/// </summary>
public class QuestTrackerEntry : MonoBehaviour
{
    private ShadowText descriptionText;
    private Text animatedText;

    private Animator animator;

    private void Awake()
    {
        descriptionText = transform.Find("DescriptionText").GetComponent<ShadowText>();
        animatedText = transform.Find("DescriptionText").Find("FrontDescriptionText").Find("AnimatedDescriptionText").GetComponent<Text>();

        animator = GetComponent<Animator>();
    }

    public void SetDescription(string description)
    {
        // The same padded string goes to both the shadow text and the animated overlay so their
        // layouts match.
        var descriptionAndSpace = description + ' ';

        descriptionText.SetText(descriptionAndSpace);

        animatedText.text = descriptionAndSpace;
    }

    public void OnQuestSlotChanged(QuestSlot questSlot)
    {
        //Is Unity object not destroyed
        if (this != null)
        {
            if (questSlot.HasQuest && questSlot.Quest.Status != QuestStatus.Available)
            {
                SetDescription(questSlot.Quest.GetTrackerDescription());

                // Any status other than Available or Accepted here is treated as finished and
                // plays the Complete animation.
                animator.SetTrigger(questSlot.Quest.Status == QuestStatus.Accepted ? "Progress" : "Complete");
            }
            else
            {
                // The slot was cleared or reset, so this entry no longer tracks anything.
                Destroy(gameObject);
            }
        }
        else
        {
            //This is needed because some events (like grid reset) will call QuestSlot.TriggerQuestEvent before the QuestTrackerEntry are destroyed
            //This will remove the OnQuestSlotChanged from events so it won't be called on a destroyed QuestTrackerEntry
            questSlot.OnQuestSlotChanged -= new QuestSlotChangedEventHandler(OnQuestSlotChanged);
        }
    }
}
