/*
 * Detail panel for a selected potion. It shows the potion's icon, element icon and name, one
 * button per rank coloured by whether that rank is learned, and the effect description for a
 * chosen rank. Rank buttons are built once in Awake, one for each AlchemyPotionRank value. Their
 * clicks are forwarded to handlers registered through OnRankButtonClicked. SetPotion ends by
 * raising that handler for Rank1, so a registered handler sees the first rank chosen each time a
 * potion is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class AlchemyPotionInfo : MonoBehaviour {
    public AlchemyPotionRankButton rankButton;
    public ElementSprite[] elementIcons;
    private Image potionIcon;
    private Image elementIcon;
    private ShadowText nameText;
    private ShadowText descriptionText;
    private Transform rankButtonPanel;
    private List<AlchemyPotionRankButton> rankButtons;
    private AlchemyPotionRankButtonClickedEventHandler onRankButtonClicked;

    private void Awake() {
        Transform textPanel = transform.Find("TextPanel");
        Transform namePanel = textPanel.Find("NamePanel");
        potionIcon = transform.Find("PotionIcon").GetComponent<Image>();
        elementIcon = namePanel.Find("ElementIcon").GetComponent<Image>();
        nameText = namePanel.Find("NameText").GetComponent<ShadowText>();
        descriptionText = textPanel.Find("DescriptionText").GetComponent<ShadowText>();
        rankButtonPanel = textPanel.Find("RankButtonPanel");
        InstantiateRankButtons();
    }

    public void SetPotion(AlchemyPotion alchemyPotion, AlchemyPotionStatus alchemyPotionStatus) {
        potionIcon.sprite = alchemyPotion.icon;
        elementIcon.sprite = GetElementIcon(alchemyPotion.element);
        nameText.SetText(alchemyPotion.name);
        SetLearnedRankButtons(alchemyPotionStatus);
        // This is invoked without a null check, so a handler must be registered through
        // OnRankButtonClicked before SetPotion is called.
        onRankButtonClicked.Invoke(AlchemyPotionRank.Rank1);
    }

    private Sprite GetElementIcon(Element element) {
        foreach (ElementSprite elementIcon in elementIcons) {
            if (elementIcon.element == element) {
                return elementIcon.sprite;
            }
        }
        return null;
    }

    private void ClearRankButtons() {
        // Removes any buttons already under the panel, including ones placed there in the prefab.
        // Destroy takes effect at the end of the frame, so the children still exist while this
        // loop runs.
        foreach (Transform rankButtonTransform in rankButtonPanel) {
            Destroy(rankButtonTransform.gameObject);
        }
        if (rankButtons != null) {
            rankButtons.Clear();
        }
    }

    private void InstantiateRankButtons() {
        ClearRankButtons();
        rankButtons = new List<AlchemyPotionRankButton>();
        // Enum.GetValues yields the ranks in ascending numeric order, and that order sets the
        // button order in the panel.
        foreach (AlchemyPotionRank alchemyPotionRank in Enum.GetValues(typeof(AlchemyPotionRank))) {
            AlchemyPotionRankButton rankButtonInstance = Instantiate(rankButton, rankButtonPanel);
            rankButtonInstance.SetRank(alchemyPotionRank);
            rankButtonInstance.OnClicked(new AlchemyPotionRankButtonClickedEventHandler(RankButtonClicked));
            rankButtons.Add(rankButtonInstance);
        }
    }

    public void SetLearnedRankButtons(AlchemyPotionStatus alchemyPotionStatus) {
        foreach (AlchemyPotionRankButton rankButton in rankButtons) {
            // A null status shows every rank as unlearned.
            rankButton.SetRankLearned(alchemyPotionStatus != null && alchemyPotionStatus.HasLearnedRank(rankButton.Rank));
        }
    }

    private void RankButtonClicked(AlchemyPotionRank alchemyPotionRank) {
        onRankButtonClicked?.Invoke(alchemyPotionRank);
    }

    public void OnRankButtonClicked(AlchemyPotionRankButtonClickedEventHandler onRankButtonClicked) {
        this.onRankButtonClicked += onRankButtonClicked;
    }

    public void SelectRankButton(AlchemyPotionRank alchemyPotionRank) {
        foreach (AlchemyPotionRankButton rankButton in rankButtons) {
            rankButton.SetHighlightVisible(rankButton.Rank == alchemyPotionRank);
        }
    }

    public void UpdateDescription(AlchemyPotion alchemyPotion, AlchemyPotionRank alchemyPotionRank) {
        // The potion must define an effect for this rank, because GetAbilityEffect returns null
        // otherwise.
        descriptionText.SetText(alchemyPotion.GetAbilityEffect(alchemyPotionRank).GetDescription());
    }

}
