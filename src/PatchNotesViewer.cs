/*
 * Shows and hides a patch-notes overlay when its NotesButton is clicked. Both objects are found by
 * child name when the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatchNotesViewer : MonoBehaviour
{
    private Transform overlay;
    private Button button;

    private void Awake()
    {
        overlay = transform.Find("Overlay");
        button = transform.Find("ButtonPanel").Find("NotesButton").GetComponent<Button>();
        button.onClick.AddListener(ToggleOverlayVisiblity);
    }

    private void ToggleOverlayVisiblity()
    {
        // Flips the overlay based on its current active state, so every click reverses the last
        // one.
        overlay.gameObject.SetActive(!overlay.gameObject.activeInHierarchy);
    }
}
