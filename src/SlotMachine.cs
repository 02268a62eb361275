/*
 * A slot machine town interactable that grants rewards and plays the lever animations. Its enter
 * and exit steps only wait one frame. Awake looks up the Slots window through the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotMachine : TownInteractable
{
    public SlotMachineRewardCount coinRewardCount;
    public SlotMachineRewardCount gemRewardCount;
    public SlotMachineRewardCount mineralRewardCount;

    protected override void Awake()
    {
        base.Awake();

        FindWindow<Slots>();
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        yield return null;
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        yield return null;
    }

    public void SpawnReward(SlotIconType slotIconType, int wager)
    {
        // The first draw is always kept. For item rewards the wager buys extra draws: wager 3
        // draws three items and keeps the rarest, with ties keeping the earlier one. A wager of 1
        // or less means a single draw.
        Item reward = ItemSpawner.Instance.GetSlotMachineItem(player.level, slotIconType);

        if (slotIconType == SlotIconType.Item)
        {
            for (int i = 1; i < wager; ++i)
            {
                Item potentialReward = ItemSpawner.Instance.GetSlotMachineItem(player.level, slotIconType);
                if (potentialReward.rarity > reward.rarity)
                {
                    reward = potentialReward;
                }
            }
        }
        else
        {
            // Non-item rewards are one item whose stack size is the wager times the level-scaled
            // count.
            reward.stackCount = GetStackCount(slotIconType, player.level, wager);
        }

        player.TryPickUpItem(reward);
    }

    private int GetStackCount(SlotIconType slotIconType, int playerLevel, int wager)
    {
        switch (slotIconType)
        {
            case SlotIconType.Coin:
                return wager * coinRewardCount.GetValue(playerLevel);
            case SlotIconType.Gem:
                return wager * gemRewardCount.GetValue(playerLevel);
            case SlotIconType.Mineral:
                return wager * mineralRewardCount.GetValue(playerLevel);
            default:
                return 1;
        }
    }

    public IEnumerator PullLever()
    {
        // The player's lever animation starts, and the machine's own PullLever trigger is awaited
        // half a second later.
        player.TriggerAnimation("SlotMachinePullLever");
        yield return new WaitForSeconds(.5f);
        yield return StartCoroutine(animator.WaitForTrigger("PullLever"));
    }

    public void TriggerAnimation(string animationName)
    {
        animator.SetTrigger(animationName);
    }
}
