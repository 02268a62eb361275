/*
 * Displays an item's sprite and a stack-count label; a null item hides the whole icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIcon : MonoBehaviour
{
    private Image image;
    private ShadowText stackCount;

    protected virtual void Awake()
    {
        image = GetComponent<Image>();
        // Keeps sprites of any shape undistorted.
        image.preserveAspect = true;
        stackCount = transform.Find("StackCount").GetComponent<ShadowText>();
    }

    public virtual void SetItem(Item item)
    {
        if (item == null)
        {
            ClearItem();
            return;
        }

        gameObject.SetActive(true);
        SetImage(item.sprite);
        SetStackCount(item.stackCount);
    }

    public virtual void ClearItem()
    {
        gameObject.SetActive(false);
        image.sprite = null;
        stackCount.SetText(string.Empty);
    }

    public void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
        // A null sprite disables the Image so that no solid rectangle is drawn.
        image.enabled = sprite != null;
    }

    public void SetStackCountText(string text)
    {
        stackCount.SetText(text);
        // An empty string also disables the label.
        stackCount.SetEnabled(text != string.Empty);
    }

    public void SetStackCount(int value)
    {
        // Counts of 1 or less show nothing; for example, 1 is hidden and 5 shows "5".
        SetStackCountText(value > 1 ? value.ToString() : string.Empty);
    }

    public void SetStackCountColor(Color color)
    {
        stackCount.SetColor(color);
    }
}
