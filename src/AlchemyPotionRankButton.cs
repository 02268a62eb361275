/*
 * One rank selector button. It shows its rank as a Roman numeral, colours its image by learned
 * state, toggles a highlight child and reports its rank to subscribed handlers on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlchemyPotionRankButton : MonoBehaviour {
    public AlchemyPotionRank Rank { get; private set; }
    public Color learnedColor;
    public Color unlearnedColor;
    private Image icon;
    private ShadowText text;
    private Transform highlight;
    private AlchemyPotionRankButtonClickedEventHandler onClicked;

    private void Awake() {
        icon = GetComponent<Image>();
        text = transform.Find("RankText").GetComponent<ShadowText>();
        highlight = transform.Find("Highlight");
        // Rank is read at click time, so the handler gets the value from the latest SetRank.
        GetComponent<Button>().onClick.AddListener(() => { onClicked?.Invoke(Rank); });
    }

    public void SetRank(AlchemyPotionRank rank) {
        Rank = rank;
        text.SetText(rank.GetRomanNumeralString());
    }

    public void OnClicked(AlchemyPotionRankButtonClickedEventHandler onClicked) {
        // Handlers accumulate, so subscribing the same handler twice calls it twice per click.
        this.onClicked += onClicked;
    }

    public void SetHighlightVisible(bool visible = true) {
        highlight.gameObject.SetActive(visible);
    }

    public void SetRankLearned(bool learned = true) {
        icon.color = (learned) ? learnedColor : unlearnedColor;
    }

}
