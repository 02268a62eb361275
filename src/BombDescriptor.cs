/*
 * Pairs a bomb prefab with its size and the number of bombs SpawnMultiple drops.
 */
using System;

[Serializable]
public class BombDescriptor
{
    public Bomb bombObject;
    public BombSize size;
    public int count;
}
