/*
 * A water tile with a fill level shown on a child LevelText mesh. It starts full, levels are
 * capped at totalLevels, and a full tile counts as a source.
 */
using UnityEngine;

public class WaterBlock : Block
{
    public int totalLevels;

    public int CurrentLevel { get; private set; }

    private TextMesh textMesh;

    protected override void Awake()
    {
        base.Awake();
        textMesh = transform.Find("LevelText").GetComponent<TextMesh>();
        SetLevel(totalLevels);
    }

    public void SetLevel(int level)
    {
        // Only the upper bound is enforced: with 8 levels, a level of 6 raised by 3 gives 8.
        CurrentLevel = level < totalLevels ? level : totalLevels;
        textMesh.text = CurrentLevel.ToString();
    }

    public void IncrementLevel(int amount = 1)
    {
        SetLevel(CurrentLevel + amount);
    }

    public bool IsSourceBlock()
    {
        return CurrentLevel == totalLevels;
    }
}
