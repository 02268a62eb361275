/*
 * Drives one quest board slot. SetQuest fills the panel with a quest's icon and poster description
 * and marks the quest Available; given null, it hides the panel and shows an information text
 * instead. The buttons move the quest through Available, Accepted and Complete. Accepting
 * registers the slot with QuestTracker, completing raises OnQuestCompleted with the quest tier and
 * empties the slot, and abandoning asks for confirmation before emptying it. Game events arrive
 * through TriggerQuestEvent and are forwarded to the quest, and every status change, progress
 * update or clearing is announced through OnQuestSlotChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestSlot : MonoBehaviour
{
    public AudioClip acceptSound;
    public AudioClip tryAbandonSound;
    public AudioClip acceptAbandonSound;
    public AudioClip cancelAbandonSound;
    public AudioClip completeSound;

    /// <summary>
    /// Null means the slot is empty, which HasQuest reports.
    /// </summary>
    public Quest Quest { get; private set; }

    /// <summary>
    /// Must be assigned before the accept button is pressed, since accepting adds this slot to it.
    /// </summary>
    public QuestTracker QuestTracker { get; set; }

    public QuestCompletedEventHandler OnQuestCompleted { get; set; }
    public QuestSlotChangedEventHandler OnQuestSlotChanged { get; set; }

    private Transform questPanel;
    private Transform informationText;

    private Button abandonButton;

    private Image iconImageTier1;
    private Image iconImageTier2;
    private Image iconImageTier3;

    private ShadowText descriptionText;

    private Button acceptButton;
    private Button completeButton;

    private Transform abandonConfirmation;
    private Button abandonCancelButton;
    private Button abandonConfirmButton;

    private void Awake()
    {
        questPanel = transform.Find("QuestPanel");
        informationText = transform.Find("InformationText");

        abandonButton = questPanel.Find("TopPanel").Find("AbandonButton").GetComponent<Button>();

        iconImageTier1 = questPanel.Find("IconImages").Find("Tier1Icon").GetComponent<Image>();
        iconImageTier2 = questPanel.Find("IconImages").Find("Tier2Icon").GetComponent<Image>();
        iconImageTier3 = questPanel.Find("IconImages").Find("Tier3Icon").GetComponent<Image>();

        descriptionText = questPanel.Find("DescriptionText").GetComponent<ShadowText>();

        acceptButton = questPanel.Find("AcceptButton").GetComponent<Button>();
        completeButton = questPanel.Find("CompleteButton").GetComponent<Button>();

        abandonConfirmation = questPanel.Find("AbandonConfirmation");
        abandonCancelButton = abandonConfirmation.Find("ButtonPanel").Find("CancelButton").GetComponent<Button>();
        abandonConfirmButton = abandonConfirmation.Find("ButtonPanel").Find("ConfirmButton").GetComponent<Button>();

        abandonButton.onClick.AddListener(AbondonButtonClicked);
        acceptButton.onClick.AddListener(AcceptButtonClicked);
        completeButton.onClick.AddListener(CompleteButtonClicked);
        abandonCancelButton.onClick.AddListener(AbandonCancelButtonClicked);
        abandonConfirmButton.onClick.AddListener(AbandonConfirmButtonClicked);
    }

    public bool HasQuest { get { return Quest != null; } }

    public void SetQuest(Quest quest)
    {
        if (quest != null)
        {
            Quest = quest;

            SetIcon(quest.icon, quest.Tier);

            descriptionText.SetText(Quest.GetPosterDescription());

            // Each newly set quest starts as Available whatever status it had before, and this
            // also raises OnQuestSlotChanged.
            SetQuestStatus(QuestStatus.Available);
        }
        else
        {
            Quest = null;
        }

        // Exactly one of the quest panel and the information text is shown at a time.
        questPanel.gameObject.SetActive(HasQuest);
        informationText.gameObject.SetActive(!HasQuest);

        // A new quest has been announced by SetQuestStatus; clearing is raised here, which is how
        // tracker entries learn the quest is gone and destroy themselves.
        if (!HasQuest)
        {
            QuestSlotChanged();
        }
    }

    private void SetQuestStatus(QuestStatus questStatus)
    {
        if (HasQuest)
        {
            Quest.Status = questStatus;
            // Accept shows only while the quest is Available; complete shows while it is Accepted
            // or Complete but can be clicked only once it is Complete.
            acceptButton.gameObject.SetActive(questStatus == QuestStatus.Available);
            completeButton.gameObject.SetActive(questStatus == QuestStatus.Accepted || questStatus == QuestStatus.Complete);
            completeButton.interactable = questStatus == QuestStatus.Complete;

            QuestSlotChanged();
        }
    }

    public void TriggerQuestEvent(QuestEventType questEventType, UnityEngine.Object payload = null, int value = 1)
    {
        if (HasQuest)
        {
            // Listeners are notified only when the quest's TriggerQuestEvent returns true. A
            // finished quest moves to Complete and any other change is reported as progress.
            // Quests that are still Available receive events too, because only HasQuest is
            // checked.
            if (Quest.TriggerQuestEvent(questEventType, payload, value))
            {
                if (Quest.IsComplete)
                {
                    SetQuestStatus(QuestStatus.Complete);
                }
                else
                {
                    QuestSlotChanged();
                }
            }
        }
    }

    private void AbondonButtonClicked()
    {
        ShowAbandonConfirmation(true);

        AudioSourceManager.Instance.PlayOneShot(tryAbandonSound, 0.2f);
    }

    private void AcceptButtonClicked()
    {
        Debug.Log("Accept quest: " + Quest);
        
        AudioSourceManager.Instance.PlayOneShot(acceptSound, 0.2f);

        SetQuestStatus(QuestStatus.Accepted);

        // AddQuest reads Quest, so the status is set first; the new tracker entry subscribes after
        // the Accepted notification has already gone out.
        QuestTracker.AddQuest(this);
    }

    private void CompleteButtonClicked()
    {
        Debug.Log("Complete quest: " + Quest);
        
        AudioSourceManager.Instance.PlayOneShot(completeSound, 0.2f);

        // The tier is raised before SetQuest(null) clears Quest, because QuestCompleted reads
        // Quest.Tier.
        QuestCompleted();

        SetQuest(null);
    }

    private void AbandonCancelButtonClicked()
    {
        ShowAbandonConfirmation(false);

        AudioSourceManager.Instance.PlayOneShot(cancelAbandonSound, 0.2f);
    }

    private void AbandonConfirmButtonClicked()
    {
        Debug.Log("Abandon quest: " + Quest);

        // Clearing raises OnQuestSlotChanged, and the tracker entry for this quest destroys itself
        // on that notification.
        SetQuest(null);
        ShowAbandonConfirmation(false);

        AudioSourceManager.Instance.PlayOneShot(acceptAbandonSound, 0.2f);
    }

    private void ShowAbandonConfirmation(bool show = true)
    {
        abandonConfirmation.gameObject.SetActive(show);
    }

    private void QuestSlotChanged()
    {
        if(OnQuestSlotChanged != null)
        {
            OnQuestSlotChanged(this);
        }
    }

    private void QuestCompleted()
    {
        if(OnQuestCompleted != null)
        {
            OnQuestCompleted(Quest.Tier);
        }
    }

    private void SetIcon(Sprite sprite, QuestTier questTier)
    {
        // Tier 1 shows one icon, tier 2 shows two and tier 3 shows all three; the first icon is
        // never hidden here. For example, tier2 (value 1) enables the second icon but not the
        // third.
        iconImageTier2.gameObject.SetActive((int)questTier >= (int)QuestTier.tier2);
        iconImageTier3.gameObject.SetActive((int)questTier >= (int)QuestTier.tier3);

        iconImageTier1.sprite = sprite;
        iconImageTier2.sprite = sprite;
        iconImageTier3.sprite = sprite;
    }
}
