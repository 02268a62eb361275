/*
 * Pairs a quest status with the marker object that represents it.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestBulletinStatusMarker
{
   public QuestStatus questStatus;
   public GameObject statusMarker;
}
