/*
 * Opens the Settings window found in the scene at Awake whenever this button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
    private Button button;
    private Settings settings;

    private void Awake()
    {
        button = GetComponent<Button>();
        settings = FindObjectOfType<Settings>();

        button.onClick.AddListener(() =>
        {
            settings.SetOpen();
        });
    }
}
