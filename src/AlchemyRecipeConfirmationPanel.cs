/*
 * Yes/no prompt built on the message panel of AlchemyRecipePanel, with the recipe's element icon
 * shown on both sides. A caller yields on ConfirmSelection, which opens the panel and waits frame
 * by frame until a button or CancelConfirmation sets selectionMade. It then hides the panel, and
 * the caller reads Confirmed afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AlchemyRecipeConfirmationPanel : AlchemyRecipePanel {
    public ElementSprite[] elementIcons;
    private Image elementIconLeft;
    private Image elementIconRight;
    private Button cancelButton;
    private Button confirmButton;
    public bool Confirmed { get; private set; }
    private bool selectionMade;

    protected override void Awake() {
        base.Awake();
        Transform topPanel = messagePanel.Find("TopPanel");
        Transform buttonPanel = messagePanel.Find("ButtonPanel");
        elementIconLeft = topPanel.Find("ElementIconLeft").GetComponent<Image>();
        elementIconRight = topPanel.Find("ElementIconRight").GetComponent<Image>();
        cancelButton = buttonPanel.Find("CancelButton").GetComponent<Button>();
        confirmButton = buttonPanel.Find("ConfirmButton").GetComponent<Button>();
        cancelButton.onClick.AddListener(() => { SetSelection(false); });
        confirmButton.onClick.AddListener(() => { SetSelection(true); });
    }

    private void SetSelection(bool confirmed) {
        selectionMade = true;
        Confirmed = confirmed;
    }

    public void SetElement(Element element) {
        elementIconLeft.sprite = GetElementIcon(element);
        elementIconRight.sprite = GetElementIcon(element);
    }

    public IEnumerator ConfirmSelection(string message = null) {
        // Both flags are reset on each call, so a result from an earlier prompt neither ends this
        // wait at once nor carries over into Confirmed.
        Confirmed = false;
        selectionMade = false;
        ShowMessagePanel(true, message);
        while (selectionMade == false) {
            yield return null;
        }
        ShowMessagePanel(false);
    }

    public void CancelConfirmation() {
        Confirmed = false;
        // Ends a pending wait as a refusal; ConfirmSelection then hides the panel on its next
        // frame.
        selectionMade = true;
    }

    private Sprite GetElementIcon(Element element) {
        foreach (ElementSprite elementIcon in elementIcons) {
            if (elementIcon.element == element) {
                return elementIcon.sprite;
            }
        }
        return null;
    }
    
}
