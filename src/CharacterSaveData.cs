/*
 * Holds one character's saved stats, items, settings and per-element dungeon progress, and answers
 * progression questions from that state. Dungeon progress lives in a map from element to a door
 * status object. The key, door and tier setters create a missing entry on demand, while the
 * getters treat a missing entry as nothing obtained or Locked. A key for a later element appears
 * only once the previous element's first tier is Complete. Equality and hashing follow a Guid made
 * once per new character and kept by copies, not the contents.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class CharacterSaveData
{
    public bool newGame;
    public string name;
    public int level;
    public int experience;
    public int coins;
    public int bankUpgradeLevel;
    public int inventoryUpgradeLevel;
    public float musicVolume;
    public float soundVolume;
    public string[] abilities;
    public Item[] bankItems;
    public Item[] inventoryItems;
    public Equipment[] equipmentItems;
    public TimeSpan playTime;
    public ArenaResultsInfo bestArenaResults;
    /// <summary>
    /// Private, so other code reaches dungeon progress only through the methods below.
    /// </summary>
    private Dictionary<Element, DungeonDoorStatus> dungeonStatus;
    public Dictionary<EquipmentSlot, CostumeSaveData[]> costumeUnlocks;
    public Dictionary<JournalCategoryType, JournalCategoryItemData[]> journalStatus;
    /// <summary>
    /// Assigned once at creation and carried over by the copy constructor; it alone decides
    /// equality and the hash code.
    /// </summary>
    private Guid id;

    /// <summary>
    /// Starts a fresh character at level 1 with empty dungeon and costume maps and a new id. The
    /// item arrays, abilities and journal stay null until filled elsewhere, and sprite loading
    /// below skips null arrays.
    /// </summary>
    public CharacterSaveData(string name)
    {
        this.newGame = true;
        this.name = name;
        this.level = 1;
        this.experience = 0;
        this.coins = 0;
        this.bankUpgradeLevel = 0;
        this.inventoryUpgradeLevel = 0;
        this.musicVolume = 0.015f;
        this.soundVolume = 1.0f;
        this.abilities = null;
        this.bankItems = null;
        this.inventoryItems = null;
        this.equipmentItems = null;
        this.journalStatus = null;
        this.playTime = new TimeSpan();
        this.bestArenaResults = new ArenaResultsInfo(0, 0, 0);
        this.dungeonStatus = new Dictionary<Element, DungeonDoorStatus>();
        this.costumeUnlocks = new Dictionary<EquipmentSlot, CostumeSaveData[]>();
        this.id = Guid.NewGuid();
    }

    /// <summary>
    /// Copies field by field, so arrays and dictionaries are shared references: changing dungeon
    /// progress or items through the copy also changes the source. Keeping the id makes the copy
    /// equal to the source.
    /// </summary>
    public CharacterSaveData(CharacterSaveData characterSaveData)
    {
        this.newGame = characterSaveData.newGame;
        this.name = characterSaveData.name;
        this.level = characterSaveData.level;
        this.experience = characterSaveData.experience;
        this.coins = characterSaveData.coins;
        this.bankUpgradeLevel = characterSaveData.bankUpgradeLevel;
        this.inventoryUpgradeLevel = characterSaveData.inventoryUpgradeLevel;
        this.musicVolume = characterSaveData.musicVolume;
        this.soundVolume = characterSaveData.soundVolume;
        this.abilities = characterSaveData.abilities;
        this.bankItems = characterSaveData.bankItems;
        this.inventoryItems = characterSaveData.inventoryItems;
        this.equipmentItems = characterSaveData.equipmentItems;
        this.journalStatus = characterSaveData.journalStatus;
        this.playTime = characterSaveData.playTime;
        this.bestArenaResults = characterSaveData.bestArenaResults;
        this.dungeonStatus = characterSaveData.dungeonStatus;
        this.costumeUnlocks = characterSaveData.costumeUnlocks;
        this.id = characterSaveData.id;
    }

    public void CollectDungeonKey(Element element)
    {
        if (dungeonStatus.ContainsKey(element))
        {
            // Door status is a reference type here, so setting the flag through the indexer
            // updates the stored entry in place.
            dungeonStatus[element].keyObtained = true;
        }
        else
        {
            DungeonDoorStatus doorStatus = new DungeonDoorStatus
            {
                keyObtained = true
            };

            dungeonStatus.Add(element, doorStatus);
        }
    }

    public bool HasDungeonKey(Element element)
    {
        return dungeonStatus.ContainsKey(element) && dungeonStatus[element].keyObtained;
    }

    public bool ShouldSpawnDungeonKey(Element element)
    {
        // Void never spawns a key and Nature always may. Any other element needs the previous
        // element's Tier1 marked Complete, and in every allowed case no key spawns once it is
        // already held.
        if (element == Element.Void)
            return false;
        else if (element == Element.Nature || GetDungeonTierStatus(ElementExtensionMethods.GetPreviousElement(element), Tier.Tier1) == DungeonTierStatus.Complete)
            return !HasDungeonKey(element);
        else
            return false;
    }

    public bool HasOpenedDungeonDoor(Element element)
    {
        return dungeonStatus.ContainsKey(element) && dungeonStatus[element].doorUnlocked;
    }

    /// <summary>
    /// Picks the entry with the highest available tier; because the comparison uses &gt;=, a tie
    /// goes to the entry met later in enumeration. With an empty map the active element stays Void,
    /// so only Void returns true.
    /// </summary>
    public bool IsActiveElement(Element element)
    {
        Element activeElement = Element.Void;
        Tier maxTier = Tier.Tier1;

        foreach (KeyValuePair<Element, DungeonDoorStatus> pair in dungeonStatus)
        {
            Tier doorTier = pair.Value.GetAvailableTier();
            if (doorTier >= maxTier)
            {
                activeElement = pair.Key;
                maxTier = doorTier;
            }
        }

        return activeElement == element;
    }
    
    public bool HasOpenedFinalBossDoor()
    {
        return HasOpenedDungeonDoor(Element.Void);
    }

    public void SetDungeonDoorOpen(Element element)
    {
        if (dungeonStatus.ContainsKey(element))
        {
            dungeonStatus[element].doorUnlocked = true;
        }
        else
        {
            DungeonDoorStatus doorStatus = new DungeonDoorStatus
            {
                doorUnlocked = true
            };

            dungeonStatus.Add(element, doorStatus);
        }

        // Opening a door also sets its first tier to Available, which is what tier lookups report
        // afterwards.
        SetDungeonTierStatus(element, Tier.Tier1, DungeonTierStatus.Available);
    }

    public DungeonTierStatus GetDungeonTierStatus(DungeonTier dungeonTier)
    {
        return GetDungeonTierStatus(dungeonTier.element, dungeonTier.tier);
    }

    public DungeonTierStatus GetDungeonTierStatus(Element element, Tier tier)
    {
        if (dungeonStatus.ContainsKey(element))
        {
            return dungeonStatus[element].GetDungeonTierStatus(tier);
        }

        // An element with no entry has never been touched, so every one of its tiers reads as
        // Locked.
        return DungeonTierStatus.Locked;
    }

    public void SetDungeonTierStatus(DungeonTier dungeonTier, DungeonTierStatus status)
    {
        SetDungeonTierStatus(dungeonTier.element, dungeonTier.tier, status);
    }

    public void SetDungeonTierStatus(Element element, Tier tier, DungeonTierStatus status)
    {
        // Creates a blank status on first use so tiers can be set before any key or door flag.
        if (!dungeonStatus.ContainsKey(element))
        {
            dungeonStatus.Add(element, new DungeonDoorStatus());
        }

        dungeonStatus[element].SetDungeonTierStatus(tier, status);
    }

    public string GetProgressString()
    {
        int total = 0;
        int completed = 0;

        // Counts every Element and Tier pair, Void included; with, say, 4 elements and 3 tiers the
        // total is 12, so five completions read as 5/12.
        foreach (Element element in System.Enum.GetValues(typeof(Element)))
        {
            foreach (Tier tier in System.Enum.GetValues(typeof(Tier)))
            {
                total++;
                if (GetDungeonTierStatus(element, tier) == DungeonTierStatus.Complete)
                    completed++;
            }
        }

        return string.Format("{0}/{1}", completed, total);
    }

    public string GetPlayTimeString()
    {
        // Only nonzero parts appear and seconds are dropped: 1 day, 0 hours and 5 minutes gives
        // 1d5m, and anything under one minute gives an empty string.
        string days = playTime.Days > 0 ? string.Format("{0}d", playTime.Days) : string.Empty;
        string hours = playTime.Hours > 0 ? string.Format("{0}h", playTime.Hours) : string.Empty;
        string min = playTime.Minutes > 0 ? string.Format("{0}m", playTime.Minutes) : string.Empty;
        return string.Format("{0}{1}{2}", days, hours, min);
    }

    /// <summary>
    /// Run after loading so saved items get their sprites; null arrays and null slots are skipped.
    /// </summary>
    public void SetLoaded()
    {
        LoadItemSprites(bankItems);
        LoadItemSprites(inventoryItems);
        LoadItemSprites(equipmentItems);
    }

    private void LoadItemSprites(Item[] items)
    {
        if (items != null)
        {
            foreach (Item item in items)
            {
                if (item != null)
                    item.LoadSprite();
            }
        }
    }

    /// <summary>
    /// Each save format upgrades one step by wrapping itself in the next version's type; subclasses
    /// can override this to step further.
    /// </summary>
    public virtual CharacterSaveData ConvertToNextVersion()
    {
        return new CharacterSaveDataV2(this);
    }

    /// <summary>
    /// Casting to object keeps the null checks from calling this operator recursively; two non-null
    /// saves are equal when their ids match.
    /// </summary>
    public static bool operator ==(CharacterSaveData s1, CharacterSaveData s2)
    {
        if (ReferenceEquals(s1, s2))
            return true;

        if (((object)s1 == null) || ((object)s2 == null))
            return false;

        return s1.id == s2.id;
    }

    public static bool operator !=(CharacterSaveData s1, CharacterSaveData s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        CharacterSaveData p = obj as CharacterSaveData;
        if ((object)p == null)
            return false;

        return (p.id == id);
    }

    /// <summary>
    /// Hashes only the id, so saves that are equal under Equals also hash the same.
    /// </summary>
    public override int GetHashCode()
    {
        return id.GetHashCode();
    }
}
