/*
 * Routes game sound through one scene-wide instance: positioned effects each get their own spawned
 * AutoDestroyAudioSource child, while one-shots and background clips share the AudioSource on this
 * object. Every method ignores a null clip, and Instance is usable only once Awake has run.
 */
using UnityEngine;

public class AudioSourceManager : MonoBehaviour
{
    public float abilityEffectVolume;
    public AutoDestroyAudioSource autoDestroyAudioSource;
    private AudioSource audioSource;

    private const float defaultVolumeScale = 0.2f;

    public static AudioSourceManager Instance { get; private set; }
  
    private void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Spawns a separate child source at the position, so the sound comes from there and
    /// overlapping sounds don't cut each other off.
    /// </summary>
    public void PlaySound(AudioClip audioClip, Vector2 position, float volumeScale = defaultVolumeScale)
    {
        if (audioClip != null)
        {
            var newAudioSource = Instantiate(autoDestroyAudioSource, position, Quaternion.identity, transform);
            newAudioSource.PlaySound(audioClip, volumeScale);
        }
    }

    public void PlayOneShot(AudioClip audioClip, float volumeScale = defaultVolumeScale)
    {
        if (audioClip != null)
        {
            audioSource.PlayOneShot(audioClip, volumeScale);
        }
    }

    public void PlayBackgroundSound(AudioClip audioClip, bool loop = false)
    {
        if (audioClip != null)
        {
            audioSource.loop = loop;
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
