/*
 * Instantiates debris objects as children when Start runs, using either a fixed count or a value
 * rolled from a range. All children exist before the base Start runs.
 */
using UnityEngine;

public class DebrisSpawner : DebrisSpawnerBase
{
    public GameObject debrisObject;
    public int debrisCount;
    public bool randomDebrisCount;
    public RandomIntRange debrisCountRange;

    protected override void Start()
    {
        int amount = GetDebrisCount();

        for (int i=0; i<amount; i++)
        {
            Instantiate(debrisObject, transform);
        }

        base.Start();
    }

    private int GetDebrisCount()
    {
        if (!randomDebrisCount)
        {
            return debrisCount;
        }

        return debrisCountRange.Next();
    }
}
