/*
 * Panel describing the current dungeon tier: its element icon, tier text, level, and a row of
 * floor status indicators. SetDungeonTier fills the text and rebuilds the indicator row from
 * prefabs, and when asked it makes the final floor a boss indicator. UnlockDungeonFloor then marks
 * the previous floor complete and the given floor current, and updates the level text. Indicators
 * are kept in statusIndicators in floor order, so a floor number indexes them directly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DungeonTierInfo : MonoBehaviour
{
    /// <summary>
    /// Caps the indicator row: InstantiateFloorStatusIndicators builds at most one fewer indicator
    /// than this value.
    /// </summary>
    public int maxDisplayedStatusIndicators;
    public DungeonFloorStatusIndicator[] statusIndicatorObjects;
    public ElementSprite[] elementIcons;

    private Image elementIcon;
    private ShadowText tierText, levelText;
    private Transform floorStatusIndicatorPanel;

    private List<DungeonFloorStatusIndicator> statusIndicators;

    void Awake()
    {
        Transform textPanel = transform.Find("TextPanel");
        Transform leftPanel = textPanel.Find("LeftPanel");
        elementIcon = leftPanel.Find("ElementIcon").GetComponent<Image>();
        tierText = leftPanel.Find("TierText").GetComponent<ShadowText>();
        levelText = textPanel.Find("RightPanel").Find("LevelText").GetComponent<ShadowText>();

        floorStatusIndicatorPanel = transform.Find("FloorStatusIndicatorPanel");
    }

    public void SetDungeonTier(DungeonTier dungeonTier, bool bossFinalFloor)
    {
        if (dungeonTier != null)
        {
            elementIcon.sprite = GetElementIconSprite(dungeonTier.element);
            tierText.SetText(dungeonTier.ElementTierString);
            levelText.SetText(dungeonTier.floorInfo.StartLevel.ToString());

            InstantiateFloorStatusIndicators(dungeonTier.floorInfo.FloorCount, bossFinalFloor);
        }
    }

    public void UnlockDungeonFloor(int level, int currentFloor)
    {
        // Floors are zero-based; for currentFloor 0 the previous floor is -1, which SetFloorStatus
        // ignores.
        int previousFloor = currentFloor - 1;

        SetFloorStatus(previousFloor, DungeonFloorStatus.Complete);
        SetFloorStatus(currentFloor, DungeonFloorStatus.Current);

        levelText.SetText(level.ToString());
    }

    private void SetFloorStatus(int floor, DungeonFloorStatus status)
    {
        // Out-of-range floors, including floors beyond the capped row, are ignored rather than
        // throwing.
        if (statusIndicators != null && floor >= 0 && floor < statusIndicators.Count)
        {
            statusIndicators[floor].SetStatus(status);
        }
    }

    private void InstantiateFloorStatusIndicators(int count, bool bossFinalFloor)
    {
        ClearStatusIndicators();

        for (int i = 0; i < count; i++)
        {
            // With maxDisplayedStatusIndicators 5, the loop returns once i reaches 4, so at most
            // four indicators are built; a capped row never reaches the last floor, so it shows no
            // boss indicator.
            if (i >= maxDisplayedStatusIndicators - 1)
                return;

            bool lastFloor = i == count - 1;
            // Only the last floor gets the boss prefab, and only when bossFinalFloor is true; for
            // example, count 3 gives standard, standard, boss.
            DungeonFloorType floorType = bossFinalFloor && lastFloor ? DungeonFloorType.Boss : DungeonFloorType.Standard;

            DungeonFloorStatusIndicator statusIndicator = 
                Instantiate(GetFloorStatusIndicator(floorType), floorStatusIndicatorPanel);

            statusIndicators.Add(statusIndicator);
        }
    }

    private void ClearStatusIndicators()
    {
        foreach (Transform child in floorStatusIndicatorPanel)
        {
            // Unity defers Destroy to the end of the frame, so old children can still sit under
            // the panel while the new ones are added.
            Destroy(child.gameObject);
        }

        // The list is created lazily here, which is why SetFloorStatus checks it for null before
        // the first SetDungeonTier call.
        if (statusIndicators == null)
        {
            statusIndicators = new List<DungeonFloorStatusIndicator>();
        }
        else
        {
            statusIndicators.Clear();
        }
    }

    /// <summary>
    /// Returns the first prefab whose floor type matches, or null.
    /// </summary>
    private DungeonFloorStatusIndicator GetFloorStatusIndicator(DungeonFloorType floorType)
    {
        foreach (var statusIndicator in statusIndicatorObjects)
        {
            if (statusIndicator.floorType == floorType)
            {
                return statusIndicator;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first icon sprite for the element, or null when none matches.
    /// </summary>
    private Sprite GetElementIconSprite(Element element)
    {
        foreach (var icon in elementIcons)
        {
            if (icon.element == element)
            {
                return icon.sprite;
            }
        }

        return null;
    }
}
