using System;
using System.Collections.Generic;

/// <summary>
/// Third and current save version: adds the alchemy skill and the learned potion ranks.
/// </summary>
[Serializable]
public class CharacterSaveDataV3 : CharacterSaveDataV2
{
    public int alchemySkill;
    public List<AlchemyPotionStatus> potionStatuses;

    public CharacterSaveDataV3(string name) : base(name)
    {
        this.alchemySkill = 0;
        this.potionStatuses = new List<AlchemyPotionStatus>();
    }

    /// <summary>
    /// Keeps everything of the older save, id included, and gives the new fields their defaults.
    /// </summary>
    public CharacterSaveDataV3(CharacterSaveDataV2 characterSaveData) : base(characterSaveData)
    {
        this.vsyncEnabled = characterSaveData.vsyncEnabled;
        this.abilityUnlearnCount = characterSaveData.abilityUnlearnCount;
        this.alchemySkill = 0;
        this.potionStatuses = new List<AlchemyPotionStatus>();
    }

    /// <summary>
    /// The current version converts to itself.
    /// </summary>
    public override CharacterSaveData ConvertToNextVersion()
    {
        return this;
    }
}
