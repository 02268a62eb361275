/*
 * Base for blocks that drop items through ItemSpawner, either on every hit or only when destroyed.
 * Subclasses name the spawn type and may adjust the spawn parameters; the default leaves them
 * unchanged.
 */
using System;
using System.Collections.Generic;

public abstract class ItemSpawnBlock : DestructibleBlock
{
    public bool spawnItemOnImpact;

    public abstract ItemSpawnType GetItemSpawnType();

    public virtual void ModifySpawnParameters(ItemSpawnerParameters parameters)
    {

    }

    public override void Impact(int amount)
    {
        base.Impact(amount);
        if (spawnItemOnImpact)
        {
            ItemSpawner.Instance.Spawn(this);
        }
    }

    public override void Destroy()
    {
        // With spawnItemOnImpact, drops one item per remaining health point. After a killing hit
        // that count is zero or less, so nothing spawns here and the spawn in Impact covers the
        // hit. Without the flag, exactly one item drops.
        var times = spawnItemOnImpact ? CurrentHealth : 1;
        for (var i = 0; i < times; i += 1)
        {
            ItemSpawner.Instance.Spawn(this);
        }
        base.Destroy();
    }

    protected ElementProbabilityChooser GetElementProbabilityChooser(Element element)
    {
        return new ElementProbabilityChooser()
        {
            probabilities = GetElementProbablities(element)
        };
    }

    /// <summary>
    /// One entry per Element value, with chance 1 for the given element and 0 for all others.
    /// </summary>
    private List<ElementProbability> GetElementProbablities(Element element)
    {
        var probabilities = new List<ElementProbability>();
        foreach (Element currentElement in Enum.GetValues(typeof(Element)))
        {
            probabilities.Add(new ElementProbability()
            {
                type = currentElement,
                chance = element == currentElement ? 1 : 0
            });
        }
        return probabilities;
    }
}
