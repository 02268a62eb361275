/*
 * A wooden dungeon door that cannot be unlocked, because CanUnlock always returns false. When
 * locked, it only plays the grab and jiggle animations. When unlocked, it opens and plays the
 * player's enter and exit animations on the wood door layer.
 */
using System.Collections;

using UnityEngine;

public class DungeonWoodDoor : Door
{
    protected override bool CanUnlock()
    {
        return false;
    }

    protected override IEnumerator Unlock(Player player)
    {
        yield return StartCoroutine(WaitForAnimation("Unlock", DoorAnimationLayer.Lock));
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        // Play enter animation
        yield return StartCoroutine(WaitForPlayerAnimation(player, "Enter"));
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        yield return StartCoroutine(WaitForPlayerAnimation(player, "Exit"));
    }

    protected override CharacterAnimationLayer CharacterAnimationLayer
    {
        get { return CharacterAnimationLayer.DungeonWoodDoor; }
    }

    protected override string GetCharacterAnimationName(string baseName)
    {
        // Example: "Enter" becomes "WoodDoorEnter", and "JiggleLock" becomes "WoodDoorJiggleLock".
        return string.Format("WoodDoor{0}", baseName);
    }
}
