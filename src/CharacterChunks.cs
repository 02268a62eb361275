/*
 * Scatters a burst of debris pieces. Awake gives every child a TimedChunk lifetime and, where the
 * child has a Rigidbody2D, an initial force and torque. Each of these is either a fixed value or
 * drawn from its random range. Update destroys this container once every child has been removed.
 */
using UnityEngine;

public class CharacterChunks : MonoBehaviour
{
    public float chunkDuration;
    public bool randomChunkDuration;
    public RandomFloatRange randomChunkDurationRange;
    public Vector2 chunkForce;
    public bool randomChunkForce;
    public RandomFloatRange randomChunkForceXRange;
    public RandomFloatRange randomChunkForceYRange;
    public float chunkTorque;
    public bool randomChunkTorque;
    public RandomFloatRange randomChunkTorqueRange;

    void Awake()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.AddComponent<TimedChunk>();
            child.gameObject.GetComponent<TimedChunk>().duration = GetChunkDuration();
            var rigidBody2D = child.gameObject.GetComponent<Rigidbody2D>();
            if(rigidBody2D != null)
            {
                rigidBody2D.AddForce(GetChunkForce());
                rigidBody2D.AddTorque(GetChunkTorque());
            }
            var spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            // Children with an empty SpriteRenderer are removed right away. Unity defers Destroy
            // to the end of the frame, so the loop over the children is not cut short.
            if(spriteRenderer != null && spriteRenderer.sprite == null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
        // TimedChunk destroys each child when its time runs out, so the container empties as the
        // chunks expire.
        if(transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }

    private float GetChunkDuration()
    {
        return randomChunkDuration ? randomChunkDurationRange.Next() : chunkDuration;
    }

    private Vector2 GetChunkForce()
    {
        return randomChunkForce ? new Vector2(randomChunkForceXRange.Next(), randomChunkForceYRange.Next()) : chunkForce;
    }

    private float GetChunkTorque()
    {
        return randomChunkTorque ? randomChunkTorqueRange.Next() : chunkTorque;
    }
}
