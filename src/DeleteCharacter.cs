/*
 * Runs the confirmation dialog for deleting a character. ConfirmDeletion opens the dialog through
 * the Animator's Open flag, empties the text field and remembers the save data. The delete button
 * stays disabled until the field holds the word delete in any letter case. Pressing delete passes
 * the remembered data to the handlers added with OnDeleteCharacter and closes the dialog, while
 * back forgets the data and closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteCharacter : MonoBehaviour
{
    private InputField inputField;
    private Button backButton;
    private Button deleteButton;
    private Animator animator;

    private CharacterSaveDataV3 characterSaveData;
    private DeleteCharacterEventHandler deleteCharacter;

    private const string textRequiredToDelete = "delete";

    private void Awake()
    {
        Transform panel = transform.Find("Panel");
        Transform buttonPanel = panel.Find("ButtonPanel");

        inputField = panel.Find("InputField").GetComponent<InputField>();
        backButton = buttonPanel.Find("BackButton").GetComponent<Button>();
        deleteButton = buttonPanel.Find("DeleteButton").GetComponent<Button>();

        animator = GetComponent<Animator>();

        inputField.onValueChanged.AddListener(InputFieldChanged);
        backButton.onClick.AddListener(BackButtonClicked);
        deleteButton.onClick.AddListener(DeleteButtonClicked);
    }

    /// <summary>
    /// Asks confirmation for deleting the given character.
    /// </summary>
    public void ConfirmDeletion(CharacterSaveDataV3 characterSaveData)
    {
        SetVisible(true);
        inputField.text = string.Empty;
        // The button is disabled explicitly here rather than relying on the field's change event.
        InputFieldChanged(string.Empty);

        this.characterSaveData = characterSaveData;
    }

    public void OnDeleteCharacter(DeleteCharacterEventHandler eventHandler)
    {
        deleteCharacter += eventHandler;
    }

    private void BackButtonClicked()
    {
        characterSaveData = null;
        inputField.text = string.Empty;
        SetVisible(false);
    }

    private void DeleteButtonClicked()
    {
        if(deleteCharacter != null)
        {
            deleteCharacter(characterSaveData);
            // With no subscriber the dialog stays open and nothing is passed on.
            SetVisible(false);
        }
    }

    private void SetVisible(bool visible = true)
    {
        animator.SetBool("Open", visible);
    }

    private void InputFieldChanged(string text)
    {
        // ToLower makes the check ignore case: "Delete" or "DELETE" enables the button, but
        // "delete " with a trailing space does not.
        deleteButton.interactable = text.ToLower() == textRequiredToDelete;
    }
}
