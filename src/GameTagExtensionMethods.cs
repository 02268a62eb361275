/*
 * Tests whether a GameObject's tag exactly equals the GameTag's enum name.
 */
using UnityEngine;

public static class GameTagExtensionMethods
{
    public static bool Contains(this GameTag gameTag, GameObject gameObject)
    {
        return gameObject.tag == gameTag.ToString();
    }
}
