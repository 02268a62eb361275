/*
 * Adds two in-place list filters for Vector3 positions. Dungeon uses them to exclude occupied
 * spots and spots near the start door when choosing spawn positions.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DungeonExtensionMethods
{
    public static void RemovePositionsNearDoor(this List<Vector3> enemyPositions, Vector3 startDoorPosition, float minDoorDistance)
    {
        List<int> toRemove = new List<int>();
        // Indices are collected in ascending order, and only those strictly closer than
        // minDoorDistance are marked.
        for (int i = 0; i < enemyPositions.Count; i++)
            if (Vector3.Distance(enemyPositions[i], startDoorPosition) < minDoorDistance)
                toRemove.Add(i);
        for (int i = 0; i < toRemove.Count; i++)
            enemyPositions.RemoveAt(toRemove[i] - i);
    }
    public static void RemovePositions(this List<Vector3> positions, List<Vector3> positionsToRemove)
    {
        foreach (Vector3 positionToRemove in positionsToRemove)
            positions.Remove(positionToRemove);
    }
}
