/// <summary>
/// Maps the Coin, Gem, Mineral and Item slot icons to their matching slot-machine spawn types; any
/// other icon value falls back to ItemSpawnType.Default.
/// </summary>
public static class SlotIconTypeExtensionMethods
{
    public static ItemSpawnType ToItemSpawnType(this SlotIconType slotIconType)
    {
        switch (slotIconType)
        {
            case SlotIconType.Coin:
                return ItemSpawnType.SlotMachineCoin;
            case SlotIconType.Gem:
                return ItemSpawnType.SlotMachineGem;
            case SlotIconType.Mineral:
                return ItemSpawnType.SlotMachineMineral;
            case SlotIconType.Item:
                return ItemSpawnType.SlotMachineItem;
            default:
                return ItemSpawnType.Default;
        }
    }
}
