/// <summary>
/// Callback signature carrying the CharacterSaveDataV3 of the character to play.
/// </summary>
public delegate void PlayCharacterEventHandler(CharacterSaveDataV3 data);
