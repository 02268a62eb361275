/*
 * Plays zone music through two looping sources on this object and crossfades between them. The
 * idle source gets the new clip and fades in while the active one fades out, and then the roles
 * swap. firstSourceActive tracks which source is active and flips only after a fade finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    public float crossfadeDuration;
    public AudioMixerGroup mixerGroup;
    public MusicZoneAudioClip[] zoneAudioClips;

    private AudioSource[] sources;
    private bool firstSourceActive;

    private const int sourceLayers = 2;

    public static MusicManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        sources = new AudioSource[sourceLayers];
        for (var i = 0; i < sourceLayers; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].priority = 0;
            sources[i].outputAudioMixerGroup = mixerGroup;
            sources[i].loop = true;
        }
    }

    public void PlayMusic(Zone zone)
    {
        PlayMusic(zone.ToAudioZone());
    }

    public void PlayMusic(MusicZone zone)
    {
        StartCoroutine(CrossfadeBetweenAudioSources(GetMusicZoneAudioClip(zone)));
    }

    private IEnumerator CrossfadeBetweenAudioSources(AudioClip audioClip)
    {
        // firstSourceActive starts false, so the first track goes to sources[0] while sources[1],
        // which holds no clip yet, fades out.
        var currentAudioSource = GetCurrentAudioSource();
        var otherAudioSource = GetOtherAudioSource();

        otherAudioSource.clip = audioClip;
        otherAudioSource.volume = 0;
        otherAudioSource.Play();

        // Each frame moves both volumes by deltaTime divided by crossfadeDuration. With a 2 second
        // duration at 60 frames per second, that is about 0.0083 per frame, finishing in roughly
        // 120 frames.
        while (otherAudioSource.volume < 1)
        {
            var increment  = Time.deltaTime / crossfadeDuration;
            otherAudioSource.volume += increment;
            currentAudioSource.volume -= increment;

            yield return null;
        }

        currentAudioSource.Stop();
        firstSourceActive = !firstSourceActive;
    }

    private AudioClip GetMusicZoneAudioClip(MusicZone zone)
    {
        foreach (var zoneAudioClip in zoneAudioClips)
        {
            if (zoneAudioClip.zone == zone)
            {
                return zoneAudioClip.audioClip;
            }
        }

        // A zone with no matching entry gives a null clip.
        return null;
    }

    private AudioSource GetCurrentAudioSource()
    {
        return firstSourceActive ? sources[0] : sources[1];
    }

    private AudioSource GetOtherAudioSource()
    {
        return firstSourceActive ? sources[1] : sources[0];
    }
}

[System.Serializable]
public class MusicZoneAudioClip
{
    public MusicZone zone;
    public AudioClip audioClip;
}
