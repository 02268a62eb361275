/*
 * Grid settings plus a seed string. NextSeedHashCode hashes that string, first replacing it with a
 * fresh random value when useRandomSeed is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CellGridParameters : GridParameters
{
    public string seed;
    public bool useRandomSeed;

    public int NextSeedHashCode()
    {
        if (useRandomSeed)
        {
            seed = UnityEngine.Random.value.ToString();
        }
        return seed.GetHashCode();
    }
}
