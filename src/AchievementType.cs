/// <summary>
/// Fifteen achievement kinds, from LevelUp and upgrades to per-object entries such as VendorStand
/// and AlchemyTable.
/// </summary>
public enum AchievementType
{
    LevelUp,
    NewAbility,
    BankUpgrade,
    InventoryUpgrade,
    CostumeUnlock,
    VendorStand,
    GemCrafterAnvil,
    AbilitySelectorOrb,
    BankChest,
    TransmuterCauldron,
    CostumeWardobe,
    QuestBulletin,
    ArenaDoor,
    SlotMachine,
    AlchemyTable
}
