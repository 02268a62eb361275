/*
 * Returns a uniformly random clip; integer Random.Range excludes its upper bound, so audioClips
 * must not be empty.
 */
using UnityEngine;

[System.Serializable]
public class RandomAudioClipCollection : MonoBehaviour
{
    public AudioClip[] audioClips;

    public AudioClip GetAudioClip()
    {
		return audioClips[Random.Range(0, audioClips.Length)];
	}
}
