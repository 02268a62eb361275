/*
 * Global confirm/cancel dialog reached through the static Instance. Confirm sets the text and
 * starts a coroutine that opens the dialog through the animator's Open flag. The coroutine waits
 * frame by frame until a button records a response, closes the dialog, then runs the matching
 * callback. A null callback for the chosen response is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Confirmation : MonoBehaviour {
    public static Confirmation Instance { get; private set; }
    private ShadowText message;
    private Button cancelButton;
    private Button confirmButton;
    private Animator animator;
    private bool waitingForReponse;
    private ConfirmationResponse response;

    private void Awake() {
        Instance = this;
        Transform window = transform.Find("Window");
        Transform panel = window.Find("Panel");
        Transform buttonPanel = panel.Find("ButtonPanel");
        message = panel.Find("TextPanel").Find("CustomText").GetComponent<ShadowText>();
        cancelButton = buttonPanel.Find("CancelButton").GetComponent<Button>();
        confirmButton = buttonPanel.Find("ConfirmButton").GetComponent<Button>();
        animator = GetComponent<Animator>();
        cancelButton.onClick.AddListener(CancelButtonClicked);
        confirmButton.onClick.AddListener(ConfirmButtonClicked);
    }

    /// <summary>
    /// Calling Confirm again while a dialog is open starts a second waiting coroutine; one click
    /// releases both, and each runs its own callbacks.
    /// </summary>
    public void Confirm(string message, System.Action onConfirm, System.Action onCancel = null) {
        this.message.SetText(message);
        StartCoroutine(Open(onConfirm, onCancel));
    }

    private IEnumerator Open(System.Action onConfirm, System.Action onCancel = null) {
        SetVisible();
        // The flag is set after opening and cleared only by a button, so the loop below keeps the
        // coroutine waiting until a click.
        waitingForReponse = true;
        while (waitingForReponse) {
            yield return null;
        }
        SetVisible(false);
        if (response == ConfirmationResponse.Confirm && onConfirm != null) {
            onConfirm();
        } else if (response == ConfirmationResponse.Cancel && onCancel != null) {
            onCancel();
        }
    }

    private void SetVisible(bool visible = true) {
        animator.SetBool("Open", visible);
    }

    private void CancelButtonClicked() {
        SetResponse(ConfirmationResponse.Cancel);
    }

    private void ConfirmButtonClicked() {
        SetResponse(ConfirmationResponse.Confirm);
    }

    private void SetResponse(ConfirmationResponse response) {
        this.response = response;
        waitingForReponse = false;
    }
    
}
