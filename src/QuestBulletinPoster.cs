/*
 * Keeps a quest status marker as the child of this bulletin poster. SetStatus destroys the
 * existing children and instantiates the prefab that statusMarkers maps to the status.
 * OnQuestSlotChanged handles a slot's change event: it spawns particles, then re-marks the poster,
 * or destroys the poster once the slot is empty.
 */
using UnityEngine;

public class QuestBulletinPoster : MonoBehaviour
{
    public GameObject slotChangedParticles;

    public QuestBulletinStatusMarker[] statusMarkers;

    public void SetStatus(QuestStatus status)
    {
        ClearStatusMarker();

        Instantiate(GetStatusMarker(status), transform);
    }

    private void ClearStatusMarker()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    private GameObject GetStatusMarker(QuestStatus questStatus)
    {
        // The first entry whose questStatus matches wins, so later duplicates are ignored.
        foreach (var questBulletinStatusMarker in statusMarkers)
        {
            if (questBulletinStatusMarker.questStatus == questStatus)
            {
                return questBulletinStatusMarker.statusMarker;
            }
        }

        return null;
    }

    public void OnQuestSlotChanged(QuestSlot questSlot)
    {
        // Hack...
        if (this != null)
        {
            Instantiate(slotChangedParticles, transform.position, Quaternion.identity);
            if (questSlot.HasQuest)
            {
                SetStatus(questSlot.Quest.Status);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Unity's overloaded equality makes a destroyed poster compare equal to null, so a
            // call arriving after destruction only removes this handler from the slot's event.
            questSlot.OnQuestSlotChanged -= OnQuestSlotChanged;
        }
    }
}
