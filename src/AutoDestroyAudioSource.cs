/*
 * Plays one clip through the sibling AudioSource cached in Awake, then destroys the entire
 * GameObject once the source stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestroyAudioSource : MonoBehaviour
{
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// 播放音效后自动销毁的接口
    /// </summary>
    public void PlaySound(AudioClip audioClip, float volumeScale)
    {
        StartCoroutine(PlayThenDestroy(audioClip, volumeScale));
    }

    /// <summary>
    /// 播放音效后自动销毁的协程
    /// </summary>
    private IEnumerator PlayThenDestroy(AudioClip audioClip, float volumeScale)
    {
        audioSource.PlayOneShot(audioClip, volumeScale);
        // 等待音效播放完毕
        while (audioSource.isPlaying)
        {
            yield return null;
        }
        // 销毁自身
        Destroy(gameObject);
    }
}
