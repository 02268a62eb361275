using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Character select screen: lists the saved characters to play or delete, and creates new ones.
/// </summary>
public class MainMenu : SceneBase
{
    public string gameSceneName;
    public CharacterSave characterSavePrefab;

    private Transform characterList;
    private DeleteCharacter deleteCharacter;
    private InputField nameInputField;
    private Button createButton;

    private void Awake()
    {
        Transform newCharacterPanel = transform.Find("NewCharacterPanel");

        characterList = transform.Find("CharacterList");
        deleteCharacter = transform.Find("DeleteCharacter").GetComponent<DeleteCharacter>();
        nameInputField = newCharacterPanel.Find("NameInputField").GetComponent<InputField>();
        createButton = newCharacterPanel.Find("CreateButton").GetComponent<Button>();

        createButton.onClick.AddListener(CreateButtonClicked);
    }

    private void Start()
    {
        deleteCharacter.OnDeleteCharacter(DeleteCharacterConfirmed);

        foreach (CharacterSaveDataV3 characterSaveData in MemoryCard.GetCharacters())
        {
            // Instantiate runs the slot's Awake, which its SaveData setter needs.
            CharacterSave characterSave = Instantiate(characterSavePrefab, characterList);
            characterSave.SaveData = characterSaveData;
            characterSave.OnPlayButtonClicked(PlayCharacter);
            characterSave.OnDeleteButtonClicked(deleteCharacter.ConfirmDeletion);
        }
    }

    private void PlayCharacter(CharacterSaveDataV3 characterSaveData)
    {
        MemoryCard.LoadCharacter(characterSaveData);
        StartCoroutine(SceneController.LoadAsync(gameSceneName, LoadSceneMode.Single, false));
    }

    /// <summary>
    /// The new character is saved at once, so it is listed even if the game is left before its
    /// first save point.
    /// </summary>
    private void CreateButtonClicked()
    {
        MemoryCard.LoadCharacter(new CharacterSaveDataV3(nameInputField.text));
        MemoryCard.Save();
        PlayCharacter(MemoryCard.LoadedCharacter);
    }

    private void DeleteCharacterConfirmed(CharacterSaveDataV3 characterSaveData)
    {
        MemoryCard.DeleteCharacter(characterSaveData);

        foreach (CharacterSave characterSave in characterList.GetComponentsInChildren<CharacterSave>())
        {
            if (characterSave.SaveData == characterSaveData)
            {
                Destroy(characterSave.gameObject);
            }
        }
    }
}
