/*
 * Counts recent applications of one named effect, keeping one countdown for each application up to
 * maxValue. Update subtracts the elapsed time and drops the entries that have finished.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class AbilityEffectDiminishingReturn
{
    public string effectName;

    private List<float> durations;
    private bool maxedOut;

    public const int maxValue = 4;
    public const int defaultValue = 0;

    public AbilityEffectDiminishingReturn(string effectName, float duration)
    {
        this.effectName = effectName;
        durations = new List<float>();
        Refresh(duration);
    }

    public void Refresh(float duration)
    {
        // After four refreshes, maxedOut blocks any new entry, and Value stays at 4 until every
        // countdown has run out, even as the count falls. For example, with three countdowns left,
        // Value still reads 4.
        if (durations.Count < maxValue && !maxedOut)
        {
            durations.Add(duration);
            maxedOut = durations.Count == maxValue;
        }
    }

    public void Update(float dt)
    {
        for (int i = 0; i < durations.Count; i++)
        {
            if (durations[i] > 0)
            {
                durations[i] -= dt;
            }
        }
        durations.RemoveAll((float duration) => { return duration <= 0; });
        if (maxedOut)
        {
            maxedOut = durations.Count > 0;
        }
    }

    public bool Expired
    {
        get { return !durations.Any(duration => duration > 0); }
    }

    public float Value
    {
        get { return maxedOut ? maxValue : durations.Count; }
    }
}
