/*
 * Callback signature carrying the Vector2 location for an arena enemy summon.
 */
using UnityEngine;

public delegate void ArenaSummonEnemyEventHandler(Vector2 location);
