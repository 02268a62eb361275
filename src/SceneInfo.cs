/*
 * Exposes the most recently awakened SceneInfo through the static Instance, which each new one
 * replaces.
 */
using UnityEngine;

public class SceneInfo : MonoBehaviour
{
    public static SceneInfo Instance { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}
