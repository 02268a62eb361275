/*
 * Models one dungeon as a tier plus an element, derives its level band and floor count from the
 * character's max level, and steps through dungeons in order via GetNextDungeonTier. The
 * constructor assigns tier and element first because GetStartLevel and GetFloorCount read
 * FinalBoss, which depends on element. Equality and hashing use only tier and element, so two
 * instances on different floors compare equal.
 */
using System;

[System.Serializable]
public class DungeonTier
{
    public Tier tier;
    public Element element;
    public DungeonTierFloorInfo floorInfo;

    public DungeonTier(Tier tier, Element element)
    {
        this.tier = tier;
        this.element = element;
        floorInfo = new DungeonTierFloorInfo(GetStartLevel(tier, element), GetFloorCount());
    }

    public bool FinalBoss {
        get {
            return element.IsFinalBoss();
        }
    }

    public bool FinalTier {
        get {
            return tier == Tier.Tier4;
        }
    }

    public bool ShouldSpawnKey {
        get {
            // A key spawns only in tier one dungeons whose element value is below Fire's.
            return element.ToValue() < Element.Fire.ToValue() && tier == Tier.Tier1;
        }
    }

    public bool ShouldSpawnFinalBoss {
        get {
            // Also depends on the loaded character's saved status for this dungeon, so
            // MemoryCard.LoadedCharacter must be set before this is read.
            return FinalBoss && floorInfo.OnFinalFloor && MemoryCard.LoadedCharacter.GetDungeonTierStatus(this) == DungeonTierStatus.Available;
        }
    }

    public bool ShouldOpenFinalBossDoor {
        get {
            return element == ElementExtensionMethods.maxStandardElement && tier == Tier.Tier1;
        }
    }

    public DungeonTier GetNextDungeonTier()
    {
        // Advances the element within the tier up to the final boss element, then moves to the
        // next tier starting at Nature, and returns null past Tier4.
        if (element < ElementExtensionMethods.finalBossElement)
        {
            return new DungeonTier(tier, element.GetNextElement());
        }
        else if (tier < Tier.Tier4)
        {
            return new DungeonTier(tier + 1, Element.Nature);
        }
        return null;
    }

    private int LevelsPerTier {
        get {
            // Integer division, so any remainder levels are dropped.
            return Character.maxLevel / Enum.GetValues(typeof(Tier)).Length;
        }
    }

    private int LevelsPerDungeon {
        get {
            return LevelsPerTier / ElementExtensionMethods.standardElements.Length;
        }
    }
    
    private int GetStartLevel(Tier tier, Element element)
    {
        // Example with LevelsPerTier 10 and LevelsPerDungeon 2: tier value 1 and element value 2
        // give 1*10 + 2*2 + 1 = 15, while a final boss in tier value 1 starts at (1+1)*10 = 20,
        // the top of that tier's band.
        if(!FinalBoss)
            return (int)tier * LevelsPerTier + element.ToValue() * LevelsPerDungeon + 1;
        return ((int)tier + 1) * LevelsPerTier;
    }

    private int GetFloorCount()
    {
        if (!FinalBoss)
            return LevelsPerDungeon;
        else
            return Dungeon.FinalBossFloorCount;
    }

    public int FloorLevelIncrement {
        get {
            return FinalBoss ? 0 : 1;
        }
    }

    public void IncrementDungeonFloor()
    {
        floorInfo.IncrememntFloor();
    }

    public string ElementTierString {
        get {
            // Adds one to the element value so the second number is one-based.
            return $"{tier.ToInt()}-{element.ToValue() + 1}";
        }
    }

    public string GetLevelString()
    {
        return floorInfo.GetString(FinalBoss);
    }

    public override string ToString() => $"{tier} {element.ToValue()} ({floorInfo})";

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        var other = obj as DungeonTier;
        if (other == null)
            return false;

        return (this == other);
    }

    public static bool operator ==(DungeonTier p1, DungeonTier p2)
    {
        if ((object)p1 == p2)
        {
            return true;
        }
        if ((object)p1 == null || (object)p2 == null)
        {
            return false;
        }

        return p1.element == p2.element && p1.tier == p2.tier;
    }

    public static bool operator !=(DungeonTier p1, DungeonTier p2)
    {
        return !(p1 == p2);
    }

    public override int GetHashCode()
    {
        // Summing the two hashes keeps equal pairs hashing alike, matching operator == which also
        // ignores floorInfo.
        return element.GetHashCode() + tier.GetHashCode();
    }
}
