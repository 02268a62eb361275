/// <summary>
/// Callback signature carrying the CharacterSaveDataV3 of a character to delete.
/// </summary>
public delegate void DeleteCharacterEventHandler(CharacterSaveDataV3 data);
