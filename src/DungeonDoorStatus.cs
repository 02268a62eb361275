/*
 * Tracks key and door flags plus a status for each dungeon tier, where a recorded status can only
 * move up in enum order.
 */
using System.Collections.Generic;

[System.Serializable]
public class DungeonDoorStatus
{
    public bool keyObtained;
    public bool doorUnlocked;

    private Dictionary<Tier, DungeonTierStatus> tierStatus;

    public DungeonDoorStatus()
    {
        tierStatus = new Dictionary<Tier, DungeonTierStatus>();
    }

    public DungeonTierStatus GetDungeonTierStatus(Tier tier)
    {
        if (tierStatus.ContainsKey(tier))
        {
            return tierStatus[tier];
        }
        // Tiers that were never recorded read as Locked.
        return DungeonTierStatus.Locked;
    }

    public void SetDungeonTierStatus(Tier tier, DungeonTierStatus status)
    {
        // An existing status is only replaced by one with a higher enum value, so a later call
        // with a lower one is ignored. The first call for a tier stores any status.
        if (tierStatus.ContainsKey(tier))
        {
            if (tierStatus[tier] < status)
            {
                tierStatus[tier] = status;
            }
        }
        else
        {
            tierStatus.Add(tier, status);
        }
    }

    public Tier GetAvailableTier()
    {
        // Returns whichever Available tier the dictionary enumerates first, or Tier1 when none is
        // Available.
        foreach (KeyValuePair<Tier, DungeonTierStatus> tierStatusKeyPair in tierStatus)
        {
            if (tierStatusKeyPair.Value == DungeonTierStatus.Available)
            {
                return tierStatusKeyPair.Key;
            }
        }
        return Tier.Tier1;
    }
}
