/*
 * Presents the gem crafter anvil and opens the GemCrafter window. While the player interacts, it
 * puts a hammer in the player's hand and sets the anvil animator's PlayerInteracting flag. It also
 * displays the sprite of the item being worked on and plays a hit effect on demand. The item
 * starts hidden because Awake calls SetItem with null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GemCrafterAnvil : TownInteractable
{
   public Sprite hammerSprite;
   public GameObject setItemParticles;
   public GameObject hitParticles;
   public RandomAudioClipCollection hitSounds;

   private SpriteRenderer itemSprite;

   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<GemCrafter>();
      this.itemSprite = transform.Find("Item").GetComponent<SpriteRenderer>();
      SetItem(null);
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      player.SetHeldObject(this.hammerSprite, false);
      this.animator.SetBool("PlayerInteracting", true);
      yield return StartCoroutine(player.WaitForAnimation("AnvilEnter", CharacterAnimationLayer.GemCrafterAnvil));
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      this.animator.SetBool("PlayerInteracting", false);
      yield return StartCoroutine(player.WaitForAnimation("AnvilExit", CharacterAnimationLayer.GemCrafterAnvil));
   }

   public void SetItem(Sprite sprite)
   {
      Instantiate(setItemParticles, this.transform);
      // A null sprite hides the item object; the set-item particles spawn on every call, including
      // the one from Awake.
      this.itemSprite.gameObject.SetActive(sprite != null);
      this.itemSprite.sprite = sprite;
   }

   public IEnumerator PlayerHitAnvil()
   {
      player.TriggerAnimation("AnvilHit");
      // The particles and a randomly picked hit sound come half a second after the AnvilHit
      // trigger and are spawned on the item.
      yield return new WaitForSeconds(0.5f);
      Instantiate(hitParticles, this.itemSprite.transform);
      AudioSourceManager.Instance.PlaySound(hitSounds.GetAudioClip(), (Vector2)transform.position, 0.2f);
   }
}
