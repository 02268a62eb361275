/*
 * Queues achievements and releases them one at a time as badges, spaced out by a cooldown. Callers
 * reach it through the static Instance set in Awake, and they only append to the queue. Update
 * takes the oldest entry once the cooldown completes, restarts the cooldown and removes the entry.
 * Spawning a badge also plays a sound and records the badge as an achievement journal event.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementStream : MonoBehaviour {
    public static AchievementStream Instance { get; private set; }
    private List<Achievement> queue;
    public Cooldown spawnDelay;
    public AudioClip sound;
    public AchievementBadge achievementBadge;
    public AchievementIcon[] achievementIcons;

    private void Awake() {
        Instance = this;
        queue = new List<Achievement>();
    }

    private void Update() {
        spawnDelay.Update();
        if (queue.Count > 0 && spawnDelay.IsComplete) {
            SpawnAchievementBadge(queue[0]);
            spawnDelay.Trigger();
            queue.RemoveAt(0);
        }
    }

    public void ShowAchievement(Achievement achievement) {
        queue.Add(achievement);
    }

    public void ShowAchievement(AchievementTier tier, AchievementType type, string message) {
        ShowAchievement(new Achievement(tier, type, message));
    }

    private void SpawnAchievementBadge(Achievement achievement) {
        AchievementBadge achievementBadgeInstance = Instantiate(achievementBadge, transform);
        achievementBadgeInstance.SetIcon(GetAchievementIcon(achievement.type));
        achievementBadgeInstance.SetMessage(achievement.message);
        achievementBadgeInstance.Achievement = achievement;
        AudioSourceManager.Instance.PlayOneShot(sound);
        Journal.Instance.TriggerJournalEvent(JournalCategoryType.Achievement, achievementBadgeInstance);
    }

    private GameObject GetAchievementIcon(AchievementType type) {
        foreach (AchievementIcon achievementIcon in achievementIcons) {
            if (achievementIcon.type == type) {
                return achievementIcon.icon;
            }
        }
        // A type with no configured icon yields null, and SetIcon then adds no icon to the badge.
        return null;
    }
    
}
