/*
 * Callback signature carrying the Vector2 position where a character died.
 */
using UnityEngine;

public delegate void CharacterDiedEventHandler(Vector2 position);
