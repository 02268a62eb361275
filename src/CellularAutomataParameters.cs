/*
 * Inspector settings for CellularAutomata: fill density with a random spread, smoothing passes,
 * border thickness and handling, and the FindEdges threshold.
 */
using UnityEngine;

[System.Serializable]
public class CellularAutomataParameters : CellGridParameters
{
    [Range(0, 1)]
    public float fillPercent;
    [Range(0, 0.2f)]
    public float fillPercentRandomRange;
    [Range(0, 10)]
    public int smoothIterations;
    public int borderThickness;
    public bool favorBorder;
    public bool findEdges;
    public int edgeMax;

    public float RandomFillPercent { get; set; }

    public virtual CellularAutomataParameters ShallowCopy()
    {
        return (CellularAutomataParameters)this.MemberwiseClone();
    }

    public float GetRandonFillPercentValue(System.Random random)
    {
        // The result is uniform in [fillPercent − range, fillPercent + range), so 0.45 with a
        // range of 0.05 gives 0.40 up to just under 0.50.
        return fillPercent + ((float)random.NextDouble() * fillPercentRandomRange * 2 - fillPercentRandomRange);
    }
}
