/*
 * A window that holds questCount slots, each filled with a randomly tiered copy of a quest
 * template. Game events are passed to every slot. Completing a dungeon floor offers a new quest,
 * or queues one for later when every slot is full. When a slot changes, this plays the matching
 * player animation and particles, then uses the queue to fill empty slots.
 */
using System.Linq;
using UnityEngine;

public class Quests : Window
{
    public int questCount;
    public int questQueueSize;
    public QuestSlot questSlot;
    public GameObject questAcceptParticles;
    public GameObject questAbandonParticles;
    public GameObject questCompleteParticles;
    /// <summary>
    /// Each entry unlocks its quest tier once the player's level reaches the entry's level.
    /// </summary>
    public QuestTierLevel[] questTierLevels;
    public Quest[] quests;

    public QuestSlot[] QuestSlots { get; private set; }

    public static Quests Instance { get; private set; }

    private Player player;
    private QuestTracker questTracker;
    private Transform questSlotsTransform;
    private QuestSlotChangedEventHandler questSlotChanged;
    /// <summary>
    /// Set when a quest completes and cleared when a slot is next emptied, so that emptying plays
    /// no abandon effect.
    /// </summary>
    private bool questCompleted;
    /// <summary>
    /// Floor completions waiting for a free slot, capped at questQueueSize.
    /// </summary>
    private int questQueueCount;

    protected override void Awake()
    {
        // Instance is assigned before anything else wakes, so it refers to the last Quests that
        // woke.
        Instance = this;
        base.Awake();
        player = FindObjectOfType<Player>();
        questTracker = FindObjectOfType<QuestTracker>();
        questSlotsTransform = windowPanel.Find("QuestSlots");
        InstantiateQuestSlots();
    }

    private void InstantiateQuestSlots()
    {
        QuestSlots = new QuestSlot[questCount];
        for (int i = 0; i < questCount; i++)
        {
            var slot = Instantiate(questSlot, questSlotsTransform);
            slot.SetQuest(GetRandomQuest());
            slot.QuestTracker = questTracker;
            // Slots report back through these events. The handlers below drive the effects and the
            // queue.
            slot.OnQuestCompleted += QuestCompleted;
            slot.OnQuestSlotChanged += QuestSlotChanged;
            QuestSlots[i] = slot;
        }
    }

    private bool TryFillQuestSlot()
    {
        // Fills only the first empty slot found, so each call adds at most one quest.
        foreach (var slot in QuestSlots)
        {
            if (!slot.HasQuest)
            {
                slot.SetQuest(GetRandomQuest());
                return true;
            }
        }
        return false;
    }

    private Quest GetRandomQuest()
    {
        if (quests.Length > 0)
        {
            // Copies the template so tier and progress never write back to the shared array.
            var quest = new Quest(quests[Random.Range(0, quests.Length)]);
            quest.SetTier(GetQuestTier());
            return quest;
        }
        // With no templates this returns null, which the slot receives as its quest.
        return null;
    }

    private QuestTier GetQuestTier()
    {
        // Picks among unlocked tiers. With tier levels 1, 3 and 5 and a player at level 4, the
        // tier is chosen from the first two.
        var availableTiers = questTierLevels.Where(q => q.level <= player.level).Select(q => q.questTier).ToArray();
        if (availableTiers.Length > 0)
        {
            return availableTiers[Random.Range(0, availableTiers.Length)];
        }
        // If no tier is unlocked, any QuestTier value may be chosen.
        return EnumHelper.RandomValue<QuestTier>();
    }

    public void TriggerQuestEvent(QuestEventType questEventType, UnityEngine.Object payload = null, int value = 1)
    {
        foreach (var questSlot in QuestSlots)
        {
            questSlot.TriggerQuestEvent(questEventType, payload, value);
        }
        // Slots receive the floor-completion event first, so a quest that finishes on it can free
        // a slot before a new quest is offered.
        if (questEventType == QuestEventType.DungeonFloorCompletion)
        {
            DungeonFloorCompleted();
        }
    }

    private void QuestCompleted(QuestTier questTier)
    {
        questCompleted = true;
        TriggerPlayerAnimationWithParticles("QuestComplete", questCompleteParticles);
        player.CompleteQuest(questTier);
    }

    private void DungeonFloorCompleted()
    {
        // If every slot is full, the floor is queued instead. Once the queue holds questQueueSize,
        // further floors are dropped.
        if (!TryFillQuestSlot() && questQueueCount < questQueueSize)
        {
            questQueueCount++;
        }
    }

    private void QuestSlotChanged(QuestSlot questSlot)
    {
        if (questSlot.Quest == null)
        {
            // A slot emptied by completing its quest has already played the completion.
            if (!questCompleted)
            {
                TriggerPlayerAnimationWithParticles("QuestAbandon", questAbandonParticles);
            }
            questCompleted = false;
        }
        else if (questSlot.Quest.Status == QuestStatus.Accepted)
        {
            // Accepting plays its effect only while the window is open.
            if (IsOpen())
            {
                TriggerPlayerAnimationWithParticles("QuestAccept", questAcceptParticles);
            }
        }
        // Fill up quests from the queue
        var questQueueNumSlotsToFill = questQueueCount;
        // Loops over a copy of the queue length, because the count drops as slots fill. With 2
        // queued and 1 empty slot, the first pass fills it and the second finds nothing, leaving 1
        // queued.
        for (int i = 0; i < questQueueNumSlotsToFill; i++)
        {
            if (TryFillQuestSlot())
            {
                questQueueCount--;
            }
        }
    }

    private void TriggerPlayerAnimationWithParticles(string animationName, GameObject particles)
    {
        // The particles are parented to the player, so they follow the player.
        Instantiate(particles, player.transform);
        player.TriggerAnimation(animationName);
    }
}
