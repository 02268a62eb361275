/*
 * Linearly scales from minValue toward maxValue by Character.LevelPercent(level) and truncates the
 * scaled span; for example, 10 to 50 at 0.5 gives 20 + 10 = 30.
 */
using UnityEngine;

[System.Serializable]
public class SlotMachineRewardCount
{
    public int minValue;
    public int maxValue;

    public int GetValue(int level)
    {
        return (int)((maxValue - minValue) * Character.LevelPercent(level)) + minValue;
    }
}
