/*
 * Shows the quest board in town. Awake finds the Quests window and collects the slots Poster1 up
 * to Poster{questSlots} under the Board child. Start then places a poster for each filled quest
 * slot, subscribes it to that slot's change event and sets it to the quest's current status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestBulletin : TownInteractable
{
   public int questSlots;
   public QuestBulletinPoster questPoster;
   
   private List<Transform> posterTransforms;

   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<Quests>();
      FindPosterTransforms();
   }

   /// <summary>
   /// Posters are built in Start, after Awake has run, so the window and poster slots found in
   /// Awake are already set.
   /// </summary>
   private void Start()
   {
      InstantiatePosters();
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      yield return null;
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      yield return null;
   }

   private void FindPosterTransforms()
   {
      Transform board = this.transform.Find("Board");
      posterTransforms = new List<Transform>();
      for(int i = 1; i <= questSlots; i++)
      {
         posterTransforms.Add(board.Find(string.Format("Poster{0}", i)));
      }
   }

   private void ClearPosters()
   {
      foreach(Transform posterTransform in posterTransforms)
      {
         foreach(Transform t in posterTransform)
         {
           Destroy(t.gameObject);
         }
      }
   }

   private void InstantiatePosters()
   {
      ClearPosters();
      Quests quests = this.GetWindow<Quests>();
      int i = 0;
      foreach(QuestSlot slot in quests.QuestSlots)
      {
         // i counts every slot, empty ones included, so the third quest slot always maps to
         // Poster3 despite gaps; slots beyond the collected poster count get no poster.
         if(slot != null && slot.HasQuest && i < posterTransforms.Count)
         {
            QuestBulletinPoster poster = Instantiate(questPoster, posterTransforms[i]);
            slot.OnQuestSlotChanged += poster.OnQuestSlotChanged;
            poster.SetStatus(slot.Quest.Status);
         }
         i++;
      }
   }
}
