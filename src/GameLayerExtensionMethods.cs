/*
 * Converts a GameLayer to its layer index or bit mask and tests whether a GameObject is on exactly
 * that layer.
 */
using UnityEngine;

public static class GameLayerExtensionMethods
{
    public static int GetMask(this GameLayer gameLayer)
    {
        // Layer index 8 gives the mask 1 << 8 = 256.
        return 1 << gameLayer.ToInt();
    }

    public static int ToInt(this GameLayer gameLayer)
    {
        return (int)gameLayer;
    }

    public static bool Contains(this GameLayer gameLayer, GameObject gameObject)
    {
        return gameObject.layer == gameLayer.ToInt();
    }
}
