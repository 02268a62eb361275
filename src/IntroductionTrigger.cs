/*
 * Starts a one-time introduction the first time the player enters this trigger on a new game.
 * Player input is turned off, the player walks to playerStandPosition, and the elemental amulet's
 * intro sequence runs before input returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroductionTrigger : MonoBehaviour
{
   private ElementalAmulet elementalAmulet;
   public Vector2 playerStandPosition;

   private void Awake()
   {
      this.elementalAmulet = FindObjectOfType<ElementalAmulet>();
   }

   private void OnTriggerEnter2D(Collider2D collision)
   {
      if(Player.IsMyCollider(collision) && MemoryCard.LoadedCharacter != null && MemoryCard.LoadedCharacter.newGame)
      {
         // Clearing newGame before the sequence starts stops a second trigger entry from starting
         // it again.
         MemoryCard.LoadedCharacter.newGame = false;
         StartCoroutine(IntroductionSequence(collision.gameObject.GetComponent<Player>()));
      }
   }

   private IEnumerator IntroductionSequence(Player player)
   {
      player.ReceiveInput(false);
      player.SpawnCombatText("?", CombatTextType.Info);

      bool timedOut = false;
      yield return StartCoroutine(player.MoveToPosition(this.playerStandPosition, 0.1f, 5.0f, (bool value) => timedOut=value));
      yield return StartCoroutine(elementalAmulet.IntroSequence(player));

      player.SpawnCombatText("?", CombatTextType.Info);
      player.ReceiveInput(true);
   }
}
