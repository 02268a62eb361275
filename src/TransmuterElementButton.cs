using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button for one element of the transmuter, showing that element's icon.
/// </summary>
public class TransmuterElementButton : MonoBehaviour
{
    private Element element;

    private Image icon;

    private TransmuterElementButtonClickedEvent clicked;

    void Awake()
    {
        icon = GetComponent<Image>();
        // Reports the element stored at click time, so SetElement must run before the button is
        // usable.
        GetComponent<Button>().onClick.AddListener(Clicked);
    }

    public void SetElement(Element element, Sprite sprite)
    {
        this.element = element;
        icon.sprite = sprite;
    }

    /// <summary>
    /// Handlers accumulate, so each call adds one more listener.
    /// </summary>
    public void OnClicked(TransmuterElementButtonClickedEvent buttonClicked)
    {
        clicked += buttonClicked;
    }

    private void Clicked()
    {
        if (clicked != null)
        {
            clicked(element);
        }
    }
}
