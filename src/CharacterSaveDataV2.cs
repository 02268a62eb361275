using System;

/// <summary>
/// Second save version: adds the vsync setting and the ability unlearn count.
/// </summary>
[Serializable]
public class CharacterSaveDataV2 : CharacterSaveData
{
    public bool vsyncEnabled;
    public int abilityUnlearnCount;

    public CharacterSaveDataV2(string name) : base(name)
    {
        this.vsyncEnabled = true;
        this.abilityUnlearnCount = 0;
    }

    /// <summary>
    /// Keeps everything of the older save, id included, and gives the new fields their defaults.
    /// </summary>
    public CharacterSaveDataV2(CharacterSaveData characterSaveData) : base(characterSaveData)
    {
        this.vsyncEnabled = true;
        this.abilityUnlearnCount = 0;
    }

    public override CharacterSaveData ConvertToNextVersion()
    {
        return new CharacterSaveDataV3(this);
    }
}
