/*
 * Drives the town's ability selector orb and finds the AbilitySelector window on awake. Its idle
 * particles stay stopped until the player's enter animation finishes, and they stop again once the
 * exit animation ends. Zap spawns one particle burst on the orbs and another at an offset from the
 * orb's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilitySelectorOrb : TownInteractable
{
   public GameObject zapParticles;
   public Vector2 zapPlayerOffset;

   private Transform orbs;
   private ParticleSystem idleParticles;

   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<AbilitySelector>();
      this.orbs = transform.Find("Orbs");
      this.idleParticles = orbs.Find("Particles").GetComponent<ParticleSystem>();
      // Passing true also stops child particle systems, so the orb stays quiet before any
      // interaction.
      this.idleParticles.Stop(true);
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      yield return StartCoroutine(player.WaitForAnimation("AbilityOrbEnter", CharacterAnimationLayer.AbilitySelectorOrb));
      idleParticles.Play(true);
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      yield return StartCoroutine(player.WaitForAnimation("AbilityOrbExit", CharacterAnimationLayer.AbilitySelectorOrb));
      idleParticles.Stop(true);
   }

   public void Zap()
   {
      Instantiate(zapParticles, orbs);
      Instantiate(zapParticles, GetPlayerZapPosition(), Quaternion.identity, this.transform);
   }

   private Vector3 GetPlayerZapPosition()
   {
      // Only x and y are offset; z is kept from the orb so the burst stays on the same depth.
      return new Vector3(transform.position.x+zapPlayerOffset.x, transform.position.y+zapPlayerOffset.y, transform.position.z);
   }
}
