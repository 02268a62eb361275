using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

// BinaryFormatter keeps private fields and skips [NonSerialized] ones, as the save classes expect.
#pragma warning disable SYSLIB0011

/// <summary>
/// Keeps every saved character in one file under the persistent data path, and holds the
/// character being played.
/// </summary>
public static class MemoryCard
{
    private const string FileName = "characters.sav";

    /// <summary>
    /// Name of the throwaway character GameManager makes when none is loaded; it is never written.
    /// </summary>
    private const string NoSaveName = "NoSave";

    public static CharacterSaveDataV3 LoadedCharacter { get; private set; }

    /// <summary>
    /// The runtime turns BinaryFormatter off unless the application allows it.
    /// </summary>
    static MemoryCard()
    {
        System.AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
    }

    public static void LoadCharacter(CharacterSaveDataV3 character)
    {
        LoadedCharacter = character;
    }

    /// <summary>
    /// Every stored character, converted to the current version, with its item sprites restored.
    /// </summary>
    public static List<CharacterSaveDataV3> GetCharacters()
    {
        List<CharacterSaveDataV3> characters = new List<CharacterSaveDataV3>();
        if (File.Exists(FilePath))
        {
            List<CharacterSaveData> saves;
            using (FileStream stream = File.OpenRead(FilePath))
            {
                saves = (List<CharacterSaveData>)new BinaryFormatter().Deserialize(stream);
            }

            foreach (CharacterSaveData save in saves)
            {
                CharacterSaveData character = save;
                while (!(character is CharacterSaveDataV3))
                {
                    character = character.ConvertToNextVersion();
                }

                character.SetLoaded();
                characters.Add((CharacterSaveDataV3)character);
            }
        }
        return characters;
    }

    /// <summary>
    /// Writes the loaded character into the store, replacing its earlier save (same id) or adding
    /// it as a new one.
    /// </summary>
    public static void Save()
    {
        if (LoadedCharacter.name == NoSaveName)
            return;

        List<CharacterSaveDataV3> characters = GetCharacters();
        int index = characters.IndexOf(LoadedCharacter);
        if (index >= 0)
            characters[index] = LoadedCharacter;
        else
            characters.Add(LoadedCharacter);

        Write(characters);
    }

    public static void DeleteCharacter(CharacterSaveDataV3 character)
    {
        List<CharacterSaveDataV3> characters = GetCharacters();
        characters.Remove(character);
        Write(characters);
    }

    private static string FilePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, FileName);
        }
    }

    private static void Write(List<CharacterSaveDataV3> characters)
    {
        using (FileStream stream = File.Create(FilePath))
        {
            new BinaryFormatter().Serialize(stream, new List<CharacterSaveData>(characters));
        }
    }
}
