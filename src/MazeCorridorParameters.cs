/*
 * Corridor settings for one axis: padding on each side and a set of traversable block options.
 * Only options with generate set take part. GetRandomTraversableBlockParameters picks one of them,
 * or returns a new default instance when none are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[Serializable]
public class MazeCorridorParameters
{
    public bool GenerateTraversableBlocks
    {
        get { return traversableBlockParameters.Any(p => p.generate); }
    }

    public TraversableBlockParameters[] traversableBlockParameters;

    public int paddingLeft;
    public int paddingRight;

    public int paddingTop;
    public int paddingBottom;

    public TraversableBlockParameters GetRandomTraversableBlockParameters()
    {
        List<TraversableBlockParameters> potentialParameters = traversableBlockParameters.Where(p => p.generate).ToList();
        if (potentialParameters.Count > 0)
        {
            // Rounding gives the two end entries about half the chance of inner ones. With 3
            // entries, index 0 comes from values below 0.25 and index 2 from values of 0.75 and
            // above.
            int randomIndex = Mathf.RoundToInt(UnityEngine.Random.value * (potentialParameters.Count - 1));
            return potentialParameters[randomIndex];
        }
        return new TraversableBlockParameters();
    }
}
