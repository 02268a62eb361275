/*
 * Shows one saved character as a row in a list. The SaveData setter copies the name, level,
 * progress and play time into shadowed text labels. Clicking the row reveals a right-hand panel
 * with delete and play buttons, and the panel hides again when the pointer leaves. Other code
 * subscribes through OnDeleteButtonClicked and OnPlayButtonClicked, and each button then passes
 * the row's current save data to its subscribers. Awake must run before SaveData is assigned,
 * because the setter writes to labels that Awake looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Color = UnityEngine.Color;

public class CharacterSave : MonoBehaviour, IPointerClickHandler, IPointerExitHandler
{
    private CharacterSaveDataV3 saveData;
    public CharacterSaveDataV3 SaveData
    {
        get
        {
            return saveData;
        }
        set
        {
            saveData = value;
            // Assigning null stores null but leaves the labels showing the previous character's
            // text.
            if(saveData != null)
            {
                nameText.SetText(saveData.name);
                levelText.SetText(saveData.level.ToString());
                progressText.SetText(saveData.GetProgressString());
                timeText.SetText(saveData.GetPlayTimeString());
            }
        }
    }

    private ShadowText nameText;
    private ShadowText levelText;
    private ShadowText progressText;
    private ShadowText timeText;

    private Transform buttonPanel;

    private Button deleteButton;
    private Button playButton;

    private DeleteCharacterEventHandler deleteCharacter;
    private PlayCharacterEventHandler playCharacter;

    private void Awake()
    {
        Transform leftPanel = transform.Find("LeftPanel");
        Transform detailPanel = leftPanel.Find("DetailPanel");
        buttonPanel = transform.Find("RightPanel");

        nameText = leftPanel.Find("NameText").GetComponent<ShadowText>();

        levelText = detailPanel.Find("LevelPanel").Find("LevelText").GetComponent<ShadowText>();
        progressText = detailPanel.Find("ProgressPanel").Find("ProgressText").GetComponent<ShadowText>();
        timeText = detailPanel.Find("TimePanel").Find("TimeText").GetComponent<ShadowText>();

        deleteButton = buttonPanel.Find("DeleteButton").GetComponent<Button>();
        playButton = buttonPanel.Find("PlayButton").GetComponent<Button>();

        deleteButton.onClick.AddListener(DeleteButtonClicked);
        playButton.onClick.AddListener(PlayButtonClicked);

        // The buttons start hidden, so a row offers delete or play only after it has been clicked.
        SetButtonsVisible(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetButtonsVisible(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {        
        SetButtonsVisible(false);
    }

    /// <summary>
    /// Event handler for when the delete button is clicked.
    /// </summary>
    public void OnDeleteButtonClicked(DeleteCharacterEventHandler eventHandler)
    {
        // Handlers are combined, so registering the same handler twice makes it run twice per
        // click.
        deleteCharacter += eventHandler;
    }

    /// <summary>
    /// Event handler for when the play button is clicked.
    /// </summary>
    public void OnPlayButtonClicked(PlayCharacterEventHandler eventHandler)
    {
        playCharacter += eventHandler;
    }

    private void DeleteButtonClicked()
    {
        // With no subscriber the click does nothing; saveData is still null if SaveData was never
        // set.
        if(deleteCharacter != null)
        {
            deleteCharacter(saveData);
        }
    }

    private void PlayButtonClicked()
    {
        if(playCharacter != null)
        {
            playCharacter(saveData);
        }
    }

    private void SetButtonsVisible(bool visible = true)
    {
        buttonPanel.gameObject.SetActive(visible);
    }
}
