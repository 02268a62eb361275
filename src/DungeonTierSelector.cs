/*
 * Overlay window listing one button per tier for a chosen element. Open shows the window at once
 * and, after delay seconds, sets the element icon and rebuilds the buttons, one for each value of
 * the Tier enum. Clicking an enabled button closes the window, sets LoadingDungeon and hands the
 * tier to the game manager for the transition into the dungeon.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class DungeonTierSelector : OverlayWindow
{
    public static DungeonTierSelector Instance { get; private set; }

    public static float waitTime = 0.5f;

    public float delay;

    public Element element;

    public DungeonTierButton dungeonTierButton;

    public ElementSprite[] elementIcons;

    private Image elementIcon;

    private List<DungeonTierButton> dungeonTierButtons;

    public bool LoadingDungeon { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        elementIcon = windowPanel.Find("TopPanel").Find("LeftPanel").Find("IconImage").GetComponent<Image>();
    }

    /// <summary>
    /// Looked up by name on every access rather than cached.
    /// </summary>
    private Transform TierButtonPanel
    {
        get { return windowPanel.Find("TierButtons"); }
    }

    private Sprite GetElementIconSprite(Element element)
    {
        // Takes the sprite of the first icon entry whose element matches.
        return elementIcons.FirstOrDefault(icon => icon.element == element).sprite;
    }

    private void ClearTierButtons()
    {
        foreach (Transform level in TierButtonPanel)
        {
            Destroy(level.gameObject);
        }
    }

    public void Open(Element element)
    {
        StartCoroutine(SetOpenDelay(delay, element));
    }

    IEnumerator SetOpenDelay(float delay, Element element)
    {
        SetOpen(true);

        // Reset on every open; only a tier click sets it again.
        LoadingDungeon = false; 

        yield return new WaitForSeconds(delay);

        // The element is stored only after the delay, so during the wait it still holds the
        // previous value.
        this.element = element;
        elementIcon.sprite = GetElementIconSprite(element);
        InstatiateTierButtons();
    }

    private void InstatiateTierButtons()
    {
        ClearTierButtons();

        dungeonTierButtons = new List<DungeonTierButton>();

        // One button per Tier value, in enum order, each built for the stored element.
        foreach (Tier tier in Enum.GetValues(typeof(Tier)))
        {
            DungeonTier dungeonTier = new DungeonTier(tier, element);

            DungeonTierButton button = Instantiate(dungeonTierButton, TierButtonPanel);

            button.SetDungeonTier(dungeonTier);
            // The selector's handler is added once per freshly instantiated button, so each click
            // calls it once.
            button.OnClicked(DungeonTierButtonClicked);

            dungeonTierButtons.Add(button);
        }
    }

    private void DungeonTierButtonClicked(DungeonTier dungeonTier)
    {
        Debug.Log(string.Format("Loading: {0}", dungeonTier));

        // The window closes and LoadingDungeon is raised before the transition starts, so code
        // watching the flag sees it during the load.
        SetOpen(false);
        LoadingDungeon = true;
        GameManager.Instance.TransitionToDungeon(dungeonTier);     
    }
}
