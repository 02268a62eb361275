/*
 * Button for one dungeon tier. SetDungeonTier shows the tier's icon and level text and reads the
 * loaded character's status for that tier: a locked tier disables the button and shows the lock
 * overlay, and a complete tier colours the level text. Clicks pass the tier to every handler
 * registered through OnClicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonTierButton : MonoBehaviour
{
    public TierSprite[] tierSprites;

    public Color defaultColor, completeColor;
   
    private Button button;

    private Image tierIcon;

    private ShadowText levelText;

    private Transform lockOverlay;

    private DungeonTier dungeonTier;

    private DungeonTierStatus status;

    /// <summary>
    /// Multicast delegate; OnClicked only ever adds to it, so a handler registered twice runs
    /// twice.
    /// </summary>
    private DungeonTierButtonClicked clicked;
    
    void Awake()
    {
        button = GetComponent<Button>();
        tierIcon = transform.Find("TierIcon").GetComponent<Image>();
        levelText = transform.Find("LevelText").GetComponent<ShadowText>();
        lockOverlay = transform.Find("LockOverlay");

        button.onClick.AddListener(Clicked);
    }

    public void SetDungeonTier(DungeonTier dungeonTier)
    {
        this.dungeonTier = dungeonTier;

        tierIcon.sprite = GetTierIconSprite(dungeonTier);
        levelText.SetText(dungeonTier.GetLevelString());

        // This status decides interactivity, the overlay, the text colour, and, through
        // GetTierIconSprite, the icon.
        status = MemoryCard.LoadedCharacter.GetDungeonTierStatus(dungeonTier);
  
        button.interactable = status != DungeonTierStatus.Locked;
        lockOverlay.gameObject.SetActive(status == DungeonTierStatus.Locked);

        levelText.SetColor(status == DungeonTierStatus.Complete ? completeColor : defaultColor);
    }

    public void OnClicked(DungeonTierButtonClicked buttonClicked)
    {
        clicked += buttonClicked;
    }

    private void Clicked()
    {
        if (clicked != null)
        {
            clicked(dungeonTier);
        }
    }

    /// <summary>
    /// Returns the sprite of the first entry matching the tier, chosen by completion status, or
    /// null when no entry matches.
    /// </summary>
    private Sprite GetTierIconSprite(DungeonTier dungeonTier)
    {
        foreach (var tierSprite in tierSprites)
        {
            if (tierSprite.tier == dungeonTier.tier)
            {
                return tierSprite.GetSprite(MemoryCard.LoadedCharacter.GetDungeonTierStatus(dungeonTier));
            }
        }

        return null;
    }
}
