/*
 * A vortex door tied to the Void element. Opening it also marks the Void dungeon door as open on
 * the loaded character. Entering it shows the tier selector for Void and waits each frame until
 * the selector closes.
 */
using System.Collections;

using UnityEngine;

public class BossVortexDoor : VortexDoor
{
    public override IEnumerator SetOpen(bool open = true)
    {
        yield return StartCoroutine(base.SetOpen(open));

        if (open)
        {
            MemoryCard.LoadedCharacter.SetDungeonDoorOpen(Element.Void);
        }
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        yield return StartCoroutine(base.EnterInteract(player));

        DungeonTierSelector.Instance.Open(Element.Void);
        while (DungeonTierSelector.Instance.IsOpen())
        {
            yield return null;
        }

        // If the selector closed without loading a dungeon, wait the selector's delay, then end
        // the interaction so the player is let go again.
        if (!DungeonTierSelector.Instance.LoadingDungeon)
        {
            yield return new WaitForSeconds(DungeonTierSelector.waitTime);
            yield return StartCoroutine(StopInteract(player));
        }
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        yield return StartCoroutine(base.ExitInteract(player));

        yield return StartCoroutine(player.WaitForAnimation("Spawn", CharacterAnimationLayer.DungeonVortexDoor));
    }
}
