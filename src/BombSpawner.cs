/*
 * Spawns bombs as children of this spawner. The prefab is the first BombDescriptor matching the
 * requested size. Each spawn plays a random spawn sound and pushes the bomb with a random force.
 * SpawnMultiple is a coroutine that drops the descriptor's count of bombs, one every spawnDelay
 * seconds, at a transform plus spawnOffset. DestroyAll removes every child without letting it
 * explode.
 */
using System.Collections;
using UnityEngine;

public class BombSpawner : Spawner
{
    public BombSize size;
    public float spawnDelay;
    public Vector2 spawnOffset;
    public RandomVector2Range spawnForce;
    public BombDescriptor[] bombs;
    public RandomAudioClipCollection spawnSounds;

    public override float GetAverageSpawnValue(int level)
    {
        return 0;
    }

    protected override void SpawnSingle(int level, Vector2 position)
    {
        Spawn(size, position);
    }

    public void Spawn(BombSize size, Vector2 position)
    {
        // The size must have a descriptor; otherwise GetBombObject returns null and there is no
        // prefab to instantiate.
        Bomb bomb = Instantiate(GetBombObject(size), position, Quaternion.identity, transform);
        AudioSourceManager.Instance.PlaySound(spawnSounds.GetAudioClip(), position);
        bomb.AddForce(GetSpawnForce());
    }

    /// <summary>
    /// The transform parameter hides the component's own transform. Its position is read again on
    /// each iteration, so the bombs follow it if it moves. An unknown size yields nothing.
    /// </summary>
    public IEnumerator SpawnMultiple(BombSize size, Transform transform)
    {
        BombDescriptor bombType = GetBombType(size);
        
        if (bombType != null)
        {
            for (int i=0; i< bombType.count; i++)
            {
                Spawn(size, (Vector2)transform.position + spawnOffset);
                // The wait also runs after the last bomb. With count 3 and delay 0.5, bombs drop
                // at 0, 0.5 and 1.0 seconds, and the coroutine ends at 1.5.
                yield return new WaitForSeconds(spawnDelay);
            }
        }
    }

    private BombDescriptor GetBombType(BombSize size)
    {
        foreach (BombDescriptor bombType in bombs)
        {
            if (bombType.size == size)
            {
                return bombType;
            }
        }

        return null;
    }

    private Bomb GetBombObject(BombSize size)
    {
        BombDescriptor bombType = GetBombType(size);
        if (bombType != null)
        {
            return bombType.bombObject;
        }
        else
        {
            return null;
        }
    }

    private Vector2 GetSpawnForce()
    {
        return spawnForce.Next();
    }

    public void DestroyAll()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
