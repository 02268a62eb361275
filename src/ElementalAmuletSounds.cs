/*
 * Serializable set of audio clips for gem absorption, key spawning and breaking.
 */
using UnityEngine;

[System.Serializable]
public class ElementalAmuletSounds
{
    public AudioClip absorbGem;
    public AudioClip spawnKey;
    public RandomAudioClipCollection baseBreak;
}
