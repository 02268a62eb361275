/*
 * A one-time tutorial gate: interacting pulls its lever, opens it and drops a Broken Lever mace at
 * the player's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGate : Interactable
{
    public Sprite weaponSprite;

    protected override IEnumerator StartInteract(Player player)
    {
        // interactable is cleared and never set back in this class, so the gate works once.
        // EnterInteract then starts StopInteract itself instead of waiting for the player.
        if (interactable)
        {
            interacting = true;
            interactable = false;

            yield return StartCoroutine(EnterInteract(player));
        }
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        player.SetHeldObject(weaponSprite, true);

        player.TriggerAnimation("TutorialGatePullLever");
        yield return StartCoroutine(animator.WaitForTrigger("Open"));

        StartCoroutine(StopInteract(player));
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        // Builds a fresh weapon on each call and spawns it as a world item where the player
        // stands.
        ItemSpawner.Instance.InstantiateItemObject(GetWeapon(), player.transform.position);
        yield return null;
    }

    private Weapon GetWeapon()
    {
        return new Weapon(weaponSprite, "Broken Lever", Rarity.Common, 1, 1, EquipmentSlot.OneHand, new Attributes(), new Gem[0], 1, WeaponType.Mace, WeaponSpeed.Fast, WeaponAttackType.Melee);
    }
}
