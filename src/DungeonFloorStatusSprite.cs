/*
 * Serializable pair mapping a dungeon floor status to its displayed sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class DungeonFloorStatusSprite
{
    public DungeonFloorStatus status;
    public Sprite sprite;
}
