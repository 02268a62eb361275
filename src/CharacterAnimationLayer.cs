/// <summary>
/// Lists 22 animation layers; each value is its declaration index, Base 0 to Items 21, so inserting
/// an entry shifts every later value.
/// </summary>
public enum CharacterAnimationLayer
{
    Base,
    Additive,
    Fly,
    Behavior,
    Combat,
    Eyes,
    ElementalAmulet,
    DungeonPortalDoor,
    DungeonVortexDoor,
    DungeonWoodDoor,
    GemCrafterAnvil,
    CostumeWardrobe,
    TransmuterCauldron,
    AbilitySelectorOrb,
    VendorStand,
    QuestBulletin,
    BankChest,
    ArenaDoor,
    TutorialGate,
    SlotMachine,
    AlchemyTable,
    Items
}
