/*
 * Delegate taking an Enemy and returning a list of Vector2 points.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate List<Vector2> EnemyAllyPathCheck(Enemy enemy);
