/*
 * Pause menu window built on OverlayWindow: opening it freezes game time and closing it restores
 * normal speed. Which buttons appear depends on location: return to town inside a dungeon, or main
 * menu in town or when there is no GameManager. Each leaving action goes through Confirmation
 * first. The vsync toggle sets QualitySettings and the loaded character's saved flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Settings : OverlayWindow
{
    private Toggle vsyncToggle;
    private Button returnToTownButton;
    private Button mainMenuButton;
    private Button exitGameButton;

    protected override void Awake()
    {
        base.Awake();

        Transform buttonPanel = windowPanel.Find("ButtonPanel");

        vsyncToggle = buttonPanel.Find("VsyncToggle").GetComponent<Toggle>();
        returnToTownButton = buttonPanel.Find("ReturnToTownButton").GetComponent<Button>();
        mainMenuButton = buttonPanel.Find("MainMenuButton").GetComponent<Button>();
        exitGameButton = buttonPanel.Find("ExitGameButton").GetComponent<Button>();

        vsyncToggle.onValueChanged.AddListener(VsyncToggleValueChanged);
        returnToTownButton.onClick.AddListener(ReturnToTownButtonClicked);
        mainMenuButton.onClick.AddListener(MainMenuButtonClicked);
        exitGameButton.onClick.AddListener(ExitGameButtonClicked);

        if(MemoryCard.LoadedCharacter != null)
        {
            // Setting isOn fires onValueChanged only on a change, so the saved vsync setting is
            // applied here as well.
            vsyncToggle.isOn = MemoryCard.LoadedCharacter.vsyncEnabled;
            EnableVsync(vsyncToggle.isOn);
        }
    }

    public override void SetOpen(bool open = true)
    {
        // Pausing works through timeScale: opening sets it to 0 and closing sets it to 1,
        // overwriting any other scale set elsewhere.
        PauseGame(open);
        SetButtonVisibility();

        base.SetOpen(open);
    }

    private void SetButtonVisibility()
    {
        // With no GameManager the scene counts as outside a dungeon, so the main menu button is
        // shown.
        bool isInDungeon = GameManager.Instance != null && GameManager.Instance.CurrentZone != Zone.Town;

        returnToTownButton.gameObject.SetActive(isInDungeon);
        mainMenuButton.gameObject.SetActive(!isInDungeon);
    }

    private void VsyncToggleValueChanged(bool value)
    {
        EnableVsync(value);

        if (MemoryCard.LoadedCharacter != null)
        {
            // Without a loaded character the change still applies to this session but is not
            // stored.
            MemoryCard.LoadedCharacter.vsyncEnabled = value;
        }
    }

    private void EnableVsync(bool enable = true)
    {
        QualitySettings.vSyncCount = enable ? 1 : 0;
    }

    private void ReturnToTownButtonClicked()
    {
        // The window closes before the transition, which also sets timeScale back to 1.
        Confirmation.Instance.Confirm("Returning to town", delegate
        {
            SetOpen(false);
            GameManager.Instance.TransitionToTown();
        });
    }

    private void MainMenuButtonClicked()
    {
        Confirmation.Instance.Confirm("Returning to main menu", delegate
        {
            SetOpen(false);
            if (GameManager.Instance != null)
            {
                StartCoroutine(GameManager.Instance.TransitionToMainMenu());
            }
            else
            {
                // Without a GameManager the main menu scene is loaded directly in Single mode,
                // replacing the loaded scenes.
                StartCoroutine(SceneController.LoadAsync("MainMenu", LoadSceneMode.Single, false));
            }
        });
    }

    private void ExitGameButtonClicked()
    {
        Confirmation.Instance.Confirm("Exiting game", delegate
        {
            Debug.Log("Exit Game");

            if (GameManager.Instance != null)
            {
                // Progress is saved before quitting only when a GameManager exists.
                GameManager.Instance.SaveToMemoryCard();
            }
            Application.Quit();
        });
    }

    private void PauseGame(bool pause = true)
    {
        Time.timeScale = pause ? 0 : 1;
    }
}
