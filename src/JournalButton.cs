/*
 * Base for journal buttons. Awake caches the Button and the IconImage, NewAlert and
 * SelectedOverlay children, which subclasses use to show an icon, a new-discovery badge and a
 * selection highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class JournalButton : MonoBehaviour
{
    protected Button button;
    protected Image iconImage;
    private Transform selectedOverlayTransform;
    private Transform newAlertTransform;

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
        iconImage = transform.Find("IconImage").GetComponent<Image>();
        newAlertTransform = transform.Find("NewAlert");
        selectedOverlayTransform = transform.Find("SelectedOverlay");
    }

    protected void SetNewAlertVisible(bool visible = true)
    {
        // Unity reports a destroyed component as null, so a state callback that reaches a
        // destroyed button does nothing.
        if (this != null)
        {
            newAlertTransform.gameObject.SetActive(visible);
        }
    }

    public void SetSelectedOverlayVisible(bool visible = true)
    {
        selectedOverlayTransform.gameObject.SetActive(visible);
    }
}
