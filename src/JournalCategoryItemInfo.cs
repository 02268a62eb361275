/*
 * Base for detail panels. Awake finds the Panel child, its NameText, and the icon under
 * BottomPanel/LeftPanel/IconImageGlow; SetVisible shows or hides the whole Panel.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class JournalCategoryItemInfo : MonoBehaviour
{
    protected ShadowText nameText;
    protected Image iconImage;
    protected Transform panel;

    protected virtual void Awake()
    {
        panel = transform.Find("Panel");
        nameText = panel.Find("NameText").GetComponent<ShadowText>();
        iconImage = LeftPanel.Find("IconImageGlow").Find("IconImage").GetComponent<Image>();
    }

    /// <summary>
    /// LeftPanel, RightPanel and BottomPanel are found again by name on every access instead of
    /// being cached.
    /// </summary>
    protected Transform LeftPanel
    {
        get
        {
            return BottomPanel.Find("LeftPanel");
        }
    }

    protected Transform RightPanel
    {
        get
        {
            return BottomPanel.Find("RightPanel");
        }
    }

    protected Transform BottomPanel
    {
        get
        {
            return panel.Find("BottomPanel");
        }
    }

    public void SetVisible(bool visible = true)
    {
        panel.gameObject.SetActive(visible);
    }
}
