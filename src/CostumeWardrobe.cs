/*
 * Animates the costume wardrobe in town and shows the selected equipment on its hanger. Entering
 * has the player grab and open the wardrobe, then walks them to the PlayerIdlePosition child.
 * Exiting walks them back to the wardrobe's origin before closing it. SetEquipment and
 * TransformEquipment drive the player's and the wardrobe's animators and spawn particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CostumeWardrobe : TownInteractable
{
   public GameObject itemChangedParticles;
   public GameObject transformParticles;

   private Transform playerIdleTransform;
   private SpriteRenderer equipmentSprite;

   protected override void Awake()
   {
      base.Awake();
      this.playerIdleTransform = transform.Find("PlayerIdlePosition");
      this.equipmentSprite = transform.Find("Hanger").Find("Equipment").GetComponent<SpriteRenderer>();
      this.FindWindow<Costumes>();
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      yield return StartCoroutine(player.WaitForAnimation("WardrobeGrabOpen", CharacterAnimationLayer.CostumeWardrobe));

      // The player's open animation and the wardrobe's Open trigger run together, and the
      // coroutine waits only for the wardrobe.
      StartCoroutine(player.WaitForAnimation("WardrobeOpen", CharacterAnimationLayer.CostumeWardrobe));
      yield return StartCoroutine(animator.WaitForTrigger("Open"));

      bool timedOut = false;
      yield return StartCoroutine(player.MoveToPosition(this.playerIdleTransform.position, playerPositionTolerance, playerMoveTimeout, (bool value) => timedOut=value));
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      bool timedOut = false;

      yield return StartCoroutine(player.MoveToPosition(this.transform.position, playerPositionTolerance, playerMoveTimeout, (bool value) => timedOut=value));      
      yield return StartCoroutine(player.WaitForAnimation("WardrobeGrabClose", CharacterAnimationLayer.CostumeWardrobe));

      StartCoroutine(player.WaitForAnimation("WardrobeClose", CharacterAnimationLayer.CostumeWardrobe));
      yield return StartCoroutine(animator.WaitForTrigger("Close"));
   }

   /// <summary>
   /// A null equipment leaves the previous sprite in place but hides the hanger item; particles and
   /// both animation triggers fire either way.
   /// </summary>
   public void SetEquipment(Equipment equipment)
   {
      SetEquipmentSprite(equipment);
      this.equipmentSprite.gameObject.SetActive(equipment != null);
      
      Instantiate(itemChangedParticles, this.transform);
      player.TriggerAnimation("WardrobePlaceItem");
      this.animator.SetTrigger("ItemChange");
   }

   /// <summary>
   /// The waits line up the effects with the player's WardrobeTransform animation. The wardrobe
   /// trigger fires 0.56 s in, and the particles and sprite swap follow 0.33 s later, about 0.89 s
   /// after the start.
   /// </summary>
   public IEnumerator TransformEquipment(Equipment equipment)
   {
      player.TriggerAnimation("WardrobeTransform");
      yield return new WaitForSeconds(0.56f);
      this.animator.SetTrigger("ItemTransform");
      yield return new WaitForSeconds(0.33f);
      Instantiate(transformParticles, this.transform);
      SetEquipmentSprite(equipment);
   }

   private void SetEquipmentSprite(Equipment equipment)
   {
      if(equipment != null)
      {
         this.equipmentSprite.sprite = equipment.ActiveSprite;
      }
   }
}
