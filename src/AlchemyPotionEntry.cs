/*
 * List entry for one potion. It shows the potion's icon and name, and tints its background between
 * two colours by how much of the potion is learned. Clicks are forwarded, with the shown potion,
 * to subscribed handlers. SetPotion must run before a click or a call to Matches, since both read
 * the stored potion.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlchemyPotionEntry : MonoBehaviour {
    public AlchemyPotion AlchemyPotion { get; private set; }
    public Color unlearnedColor;
    public Color learnedColor;
    private Image backgroundImage;
    private Image iconImage;
    private ShadowText nameText;
    private Transform highlight;
    private AlchemyPotionEntryClickedEventHandler onClicked;

    private void Awake() {
        backgroundImage = GetComponent<Image>();
        iconImage = transform.Find("IconImage").GetComponent<Image>();
        nameText = transform.Find("NameText").GetComponent<ShadowText>();
        highlight = transform.Find("Highlight");
        // The lambda reads AlchemyPotion at click time, so it reports whichever potion was set
        // last.
        GetComponent<Button>().onClick.AddListener(() => { onClicked?.Invoke(AlchemyPotion); });
    }

    public void SetPotion(AlchemyPotion alchemyPotion) {
        AlchemyPotion = alchemyPotion;
        iconImage.sprite = alchemyPotion.icon;
        nameText.SetText(alchemyPotion.name);
    }

    public void OnClicked(AlchemyPotionEntryClickedEventHandler onClicked) {
        this.onClicked += onClicked;
    }

    public void SetHighlighted(bool highlighted = true) {
        highlight.gameObject.SetActive(highlighted);
    }

    public void SetLearnedPercent(float learnedPercent) {
        backgroundImage.color = GetBackgroundColor(learnedPercent);
    }

    public bool Matches(AlchemyPotion alchemyPotion) {
        return (AlchemyPotion.name == alchemyPotion.name);
    }

    /// <summary>
    /// Lerp clamps the percent to 0..1; for example, 0.4 gives a colour 40% of the way from the
    /// unlearned colour to the learned colour.
    /// </summary>
    private Color GetBackgroundColor(float learnedPercent) {
        return Color.Lerp(unlearnedColor, learnedColor, learnedPercent);
    }
    
}
