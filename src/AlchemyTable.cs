/*
 * Links this town interactable to the Alchemy window; entering and leaving each just wait one
 * frame and play no animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlchemyTable : TownInteractable
{
   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<Alchemy>();
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      yield return null;
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      yield return null;
   }
}
