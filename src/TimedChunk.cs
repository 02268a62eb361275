/*
 * Counts its duration down by frame time and destroys its GameObject once the duration reaches
 * zero or less.
 */
using UnityEngine;

public class TimedChunk : MonoBehaviour
{
    public float duration;

    void Start()
    {
    }

    void Update()
    {
        duration -= Time.deltaTime;
        if(duration <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
