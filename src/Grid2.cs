using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Grid2Section
{
    public CellIndex start;
    public CellIndex end;
}

/// <summary>
/// Eight named neighbor slots that can be enumerated in the order topLeft through bottomRight.
/// </summary>
[System.Serializable]
public class CellNeighbors<T> : IEnumerable
{
    public T topLeft;
    public T top;
    public T topRight;
    public T left;
    public T right;
    public T bottomLeft;
    public T bottom;
    public T bottomRight;
    private List<T> neighbors;

    public CellNeighbors()
    {
        // The list takes the field values at construction, which are defaults; later assignments
        // to the fields don't show up when enumerating.
        neighbors = new List<T>() { topLeft, top, topRight, left, right, bottomLeft, bottom, bottomRight };
    }

    public IEnumerator GetEnumerator()
    {
        return neighbors.GetEnumerator();
    }
    public static int count = 8;

}
