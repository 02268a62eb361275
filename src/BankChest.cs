/*
 * Connects the bank chest to the Bank window and plays matching player and chest animations when
 * it opens and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BankChest : TownInteractable
{
   public AudioClip openSound;
   public AudioClip closeSound;
   public AudioClip lockSound;

   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<Bank>();
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      // The player's animation runs unawaited alongside the chest's Open trigger, so only the
      // chest wait holds up the coroutine.
      StartCoroutine(player.WaitForAnimation("BankChestOpen", CharacterAnimationLayer.BankChest));
      yield return StartCoroutine(animator.WaitForTrigger("Open"));
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      StartCoroutine(player.WaitForAnimation("BankChestClose", CharacterAnimationLayer.BankChest));
      yield return animator.WaitForTrigger("Close");
   }
}
