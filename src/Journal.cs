/*
 * Runs the journal window: a button per configured category, a paged grid of item buttons for the
 * selected category, and a detail panel chosen by the clicked item's runtime type. Awake finds
 * child transforms, subscribes to each category's item state changes and creates the category
 * buttons; Start selects the first category and closes the window. Discoveries arrive through
 * TriggerJournalEvent, change an item's state, and come back through the state-change callback,
 * which refreshes the window alert and rebuilds the current page. Progress is copied to and from
 * MemoryCard.LoadedCharacter, keyed by category type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Journal : Window
{
    public AudioClip categorySelectSound;
    public AudioClip itemSelectSound;
    public RandomAudioClipCollection pageTurnSounds;
    public JournalCategoryButton journalCategoryButton;
    public JournalCategoryItemButton journalCategoryItemButton;
    /// <summary>
    /// Serves both as the divisor for the page count and as the stride between page offsets.
    /// </summary>
    public int journalCategoryItemsPerPage;
    public JournalCategory[] journalCategories;

    private Transform categoryItemsButtonPanel;
    private ShadowText categoryItemsPageText;
    private Button categoryItemsPageBackButton;
    private Button categoryItemsPageForwardButton;
    private JournalCategoryItemInfoEnemy enemyInfo;
    private JournalCategoryItemInfoBlock blockInfo;
    private JournalCategoryItemInfoAchievement achievementInfo;
    private JournalCategoryItemInfoAbilityEffect abilityEffectInfo;

    private List<JournalCategoryButton> journalCategoryButtons;

    private List<JournalCategoryItemButton> journalCategoryItemButtons;

    private JournalCategory selectedJournalCategory;
    /// <summary>
    /// The 1-based page last shown; it is only overwritten when a requested page is in range, so
    /// SetOpen and state changes can redraw it later.
    /// </summary>
    private int selectedJournalCategoryItemsPage;
    private const int MinPage = 1;
    /// <summary>
    /// Used for the page-turn sound; category and item selection sounds use 0.2 instead.
    /// </summary>
    private const float soundVolume = 0.4f;

    public static Journal Instance { get; private set; }

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
        var categoryItemsPanel = windowPanel.Find("CategoryItems");
        var categoryItemInfo = windowPanel.Find("CategoryItemInfo");
        var categoryItemPageButtons = categoryItemsPanel.Find("CategoryItemPageButtons");
        categoryItemsButtonPanel = categoryItemsPanel.Find("CategoryItemButtons");
        categoryItemsPageText = categoryItemPageButtons.Find("PageText").GetComponent<ShadowText>();
        categoryItemsPageBackButton = categoryItemPageButtons.Find("BackButton").GetComponent<Button>();
        categoryItemsPageForwardButton = categoryItemPageButtons.Find("ForwardButton").GetComponent<Button>();
        enemyInfo = categoryItemInfo.Find("EnemyInfo").GetComponent<JournalCategoryItemInfoEnemy>();
        blockInfo = categoryItemInfo.Find("BlockInfo").GetComponent<JournalCategoryItemInfoBlock>();
        achievementInfo = categoryItemInfo.Find("AchievementInfo").GetComponent<JournalCategoryItemInfoAchievement>();
        abilityEffectInfo = categoryItemInfo.Find("AbilityEffectInfo").GetComponent<JournalCategoryItemInfoAbilityEffect>();
        categoryItemsPageBackButton.onClick.AddListener(CategoryItemsBackButtonClicked);
        categoryItemsPageForwardButton.onClick.AddListener(CategoryItemsForwardButtonClicked);
        // Categories are initialized and Journal subscribes to their changes before the category
        // buttons subscribe, so on a change Journal's handler runs ahead of the buttons' handlers.
        InitializeJournalCategories();
        InstantiateCategoryButtons();
    }

    private void Start()
    {
        // With no categories nothing is selected, and pages stay empty because
        // selectedJournalCategory remains null.
        if (journalCategories.Length > 0)
        {
            SetSelectedJournalCategory(journalCategories[0]);
        }
        SetOpen(false);
    }

    public override void SetOpen(bool visible = true)
    {
        base.SetOpen(visible);
        // Opening hides any detail panel left from before and redraws the stored page, because
        // page rebuilds are skipped while the window is closed.
        if (visible) 
        {
            HideAllJournalCategoryItemInfo();
            SetSelectedJournalCategoryItemsPage(selectedJournalCategoryItemsPage);
        }
    }

    private void InitializeJournalCategories()
    {
        foreach (var journalCategory in journalCategories)
        {
            // Categories without an items component get no initialization or subscription.
            if (journalCategory.items != null)
            {
                journalCategory.items.Initialize();
                journalCategory.items.OnStateChanged(JournalCategoryItemStateChanged);
            }
        }
    }

    private void InstantiateCategoryButtons()
    {
        journalCategoryButtons = new List<JournalCategoryButton>();
        foreach (var journalCategory in journalCategories)
        {
            // Buttons are parented under the CategoryButtons child in the order of
            // journalCategories.
            var journalButtonInstance = Instantiate(journalCategoryButton, windowPanel.Find("CategoryButtons"));
            journalButtonInstance.SetJournalCategory(journalCategory);
            journalButtonInstance.OnClicked(SetSelectedJournalCategory);
            journalCategoryButtons.Add(journalButtonInstance);
        }
    }

    private void SetSelectedJournalCategory(JournalCategory journalCategory)
    {
        selectedJournalCategory = journalCategory;
        // A new category always requests page 1; that request does nothing while the window is
        // closed.
        SetSelectedJournalCategoryItemsPage(MinPage);
        AudioSourceManager.Instance.PlayOneShot(categorySelectSound, 0.2f);
        foreach (var button in journalCategoryButtons)
        {
            // Only the button holding the chosen category shows the selected overlay.
            button.SetSelectedOverlayVisible(button.JournalCategory == journalCategory);
        }
    }

    private void SetSelectedJournalCategoryItem(JournalCategoryItem journalCategoryItem)
    {
        // Clicks on undiscovered items do nothing: no sound, no panel and no change of selection.
        if (journalCategoryItem.State != JournalCategoryItemState.Undiscovered)
        {
            HideAllJournalCategoryItemInfo();
            AudioSourceManager.Instance.PlayOneShot(itemSelectSound, 0.2f);
            // An item of any other subclass leaves every panel hidden but still gets the selected
            // overlay below.
            if (journalCategoryItem is JournalCategoryItemEnemy)
            {
                enemyInfo.SetEnemy((JournalCategoryItemEnemy)journalCategoryItem);
                enemyInfo.SetVisible(true);
            }
            else if (journalCategoryItem is JournalCategoryItemBlock)
            {
                blockInfo.SetBlock((JournalCategoryItemBlock)journalCategoryItem);
                blockInfo.SetVisible(true);
            }
            else if (journalCategoryItem is JournalCategoryItemAchievement)
            {
                achievementInfo.SetAchievement((JournalCategoryItemAchievement)journalCategoryItem);
                achievementInfo.SetVisible(true);
            }
            else if (journalCategoryItem is JournalCategoryItemAbilityEffect)
            {
                abilityEffectInfo.SetAbilityEffect((JournalCategoryItemAbilityEffect)journalCategoryItem);
                abilityEffectInfo.SetVisible(true);
            }
            foreach (var button in journalCategoryItemButtons)
            {
                button.SetSelectedOverlayVisible(button.JournalCategoryItem == journalCategoryItem);
            }
        }
    }

    private void SetSelectedJournalCategoryItemsPage(int page)
    {
        // While closed nothing is rebuilt; SetOpen replays the stored page when the window opens.
        if (IsOpen())
        {
            ClearSelectedJournalCategoryItemButtons();
            if (selectedJournalCategory != null && selectedJournalCategory.items != null)
            {
                var journalCategoryItems = selectedJournalCategory.items.GetItems();
                // Example: 10 items at 4 per page gives ceil(2.5) = 3 pages; 0 items gives 0
                // pages.
                var pageCount = Mathf.CeilToInt((float)journalCategoryItems.Length / (float)journalCategoryItemsPerPage);
                // The page-turn sound plays on every call that gets this far, including redraws
                // after state changes and out-of-range requests.
                AudioSourceManager.Instance.PlayOneShot(pageTurnSounds.GetAudioClip(), soundVolume);
                // Buttons and page text are updated before the range check; with 0 items, page 1
                // shows "1/0" with both arrows disabled.
                UpdateJournalCategoryItemsPageButtons(page, pageCount);
                // An out-of-range page keeps the stored page and shows no item buttons, since the
                // old ones were already destroyed.
                if (page >= MinPage && page <= pageCount)
                {
                    selectedJournalCategoryItemsPage = page;
                    InstantiateSelectedJournalCategoryItemButtons(page, journalCategoryItems);
                }
            }
        }
    }

    private void ClearSelectedJournalCategoryItemButtons()
    {
        if (journalCategoryItemButtons != null)
        {
            foreach (var button in journalCategoryItemButtons)
            {
                Destroy(button.gameObject);
            }
            journalCategoryItemButtons.Clear();
        }
        // Also covers the first call, when the list is still null.
        journalCategoryItemButtons = new List<JournalCategoryItemButton>();
    }

    private void InstantiateSelectedJournalCategoryItemButtons(int page, JournalCategoryItem[] journalCategoryItems)
    {
        // Example: page 3 at 4 per page gives offset 8; with 10 items the loop makes buttons for
        // indices 8 and 9, then breaks at 10.
        var offset = (page - 1) * journalCategoryItemsPerPage;
        for (var i = offset; i < offset + journalCategoryItemsPerPage; ++i)
        {
            if (i >= journalCategoryItems.Length)
            {
                break;
            }
            var journalCategoryItemButtonInstance = Instantiate(journalCategoryItemButton, categoryItemsButtonPanel);
            journalCategoryItemButtonInstance.SetJournalCategoryItem(journalCategoryItems[i]);
            journalCategoryItemButtonInstance.OnClicked(SetSelectedJournalCategoryItem);
            journalCategoryItemButtons.Add(journalCategoryItemButtonInstance);
        }
    }

    private void UpdateJournalCategoryItemsPageButtons(int page, int pageCount) {
        // Example: with 3 pages, page 3 enables back and disables forward; page 1 disables back.
        categoryItemsPageBackButton.interactable = page > MinPage;
        categoryItemsPageForwardButton.interactable = page < pageCount;
        categoryItemsPageText.SetText(string.Format("{0}/{1}", page, pageCount));
    }

    private void HideAllJournalCategoryItemInfo()
    {
        enemyInfo.SetVisible(false);
        blockInfo.SetVisible(false);
        achievementInfo.SetVisible(false);
        abilityEffectInfo.SetVisible(false);
    }

    private void JournalCategoryItemStateChanged(JournalCategoryItemState state)
    {
        // The alert stays on while any category still holds a NewDiscovery item.
        WindowAlert(HasNewDiscovery());
        // Redraws the current page so the item buttons show the new state; the existing buttons
        // are destroyed and recreated.
        SetSelectedJournalCategoryItemsPage(selectedJournalCategoryItemsPage);
    }

    private bool HasNewDiscovery()
    {
        return journalCategories.Where(journalCategory => journalCategory.items != null).Any(journalCategory => journalCategory.items.HasNewDiscovery);
    }

    private void CategoryItemsBackButtonClicked()
    {
        // MinPage is 1, so this steps back one page; an out-of-range result is rejected by
        // SetSelectedJournalCategoryItemsPage.
        SetSelectedJournalCategoryItemsPage(selectedJournalCategoryItemsPage - MinPage);
    }

    private void CategoryItemsForwardButtonClicked()
    {
        SetSelectedJournalCategoryItemsPage(selectedJournalCategoryItemsPage + MinPage);
    }

    public void TriggerJournalEvent(JournalCategoryType type, Object payload)
    {
        foreach (var journalCategory in journalCategories)
        {
            // Every category of the given type gets the payload, and its items decide which entry,
            // if any, the payload matches.
            if (journalCategory.categoryType == type && journalCategory.items != null)
            {
                journalCategory.items.TriggerJournalEvent(payload);
            }
        }
    }

    public void LoadFromMemoryCard()
    {
        if (MemoryCard.LoadedCharacter != null && MemoryCard.LoadedCharacter.journalStatus != null)
        {
            foreach (var journalCategory in journalCategories)
            {
                // Categories missing from the saved dictionary keep their current item data.
                if (MemoryCard.LoadedCharacter.journalStatus.ContainsKey(journalCategory.categoryType))
                {
                    journalCategory.items.SetItemData(MemoryCard.LoadedCharacter.journalStatus[journalCategory.categoryType]);
                }
            }
        }
    }

    public void SaveToMemoryCard()
    {
        if (MemoryCard.LoadedCharacter != null)
        {
            // A new dictionary replaces the character's previous journalStatus; categories without
            // items are left out, and two categories sharing a categoryType would make Add throw.
            var journalStatus = new Dictionary<JournalCategoryType, JournalCategoryItemData[]>();
            foreach (var journalCategory in journalCategories)
            {
                if (journalCategory.items != null)
                {
                    journalStatus.Add(journalCategory.categoryType, journalCategory.items.GetItemData());
                }
            }
            MemoryCard.LoadedCharacter.journalStatus = journalStatus;
        }
    }
}
