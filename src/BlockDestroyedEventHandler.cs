/*
 * Callback signature carrying the Vector2 position of a destroyed block.
 */
using UnityEngine;

public delegate void BlockDestroyedEventHandler(Vector2 position);
