/*
 * Tracks progress through a dungeon tier that covers FloorCount consecutive levels starting at
 * StartLevel, with CurrentFloor counting from zero, and formats the level range as text.
 */
using System;
using UnityEngine;

[Serializable]
public class DungeonTierFloorInfo
{
   public int StartLevel { get; private set; }
   public int FloorCount { get; private set; }
   public int CurrentFloor { get; private set; }

   public DungeonTierFloorInfo(int startLevel, int floorCount)
   {
      this.StartLevel = startLevel;
      this.FloorCount = floorCount;
   }

   public void IncrememntFloor()
   {
      this.CurrentFloor++;
   }

   public bool OnStartFloor
   {
      get
      {
         return CurrentFloor == 0;
      }
   }

   public bool OnFinalFloor
   {
      get
      {
         // Floors are zero based, so with FloorCount 3 the final floor is 2.
         return CurrentFloor == FloorCount - 1;
      }
   }

   public string GetString(bool finalBoss)
   {
      return finalBoss ? StartLevel.ToString() : ToString();
   }

   public override string ToString()
   {
      // With StartLevel 5 and FloorCount 3 this gives "5-7".
      return string.Format("{0}-{1}", StartLevel, StartLevel + FloorCount - 1);
   }
}
