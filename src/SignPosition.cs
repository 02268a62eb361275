/*
 * A serializable world position and message; Town spawns one sign from each.
 */
using UnityEngine;

[System.Serializable]
public class SignPosition
{
    public Vector2 position;
    public string message;
}
