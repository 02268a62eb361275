/*
 * Runs the arena door in town. It finds the ArenaSelector window and the door's animator, and
 * shows the loaded character's best cleared wave on two text meshes. Entering pulls the lever,
 * opens the door while the player walks to it, then plays the door-enter animation. Exiting
 * reverses those steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaDoor : TownInteractable
{
   private TextMesh bestWaveText;
   private TextMesh backBestWaveText;

   protected override void Awake()
   {
      base.Awake();
      this.FindWindow<ArenaSelector>();
      this.animator = GetComponent<Animator>();
      this.bestWaveText = transform.Find("BestWaveText").GetComponent<TextMesh>();
      this.backBestWaveText = bestWaveText.transform.Find("BackBestWaveText").GetComponent<TextMesh>();

      // MemoryCard.LoadedCharacter must already be loaded when this object awakes, since its best
      // arena result is read here.
      SetBestWaveText(MemoryCard.LoadedCharacter.bestArenaResults.wavesCleared);
   }

   protected override IEnumerator EnterInteract(Player player)
   {
      bool timedOut = false;

      animator.SetBool("LeverPulled", true);
      yield return StartCoroutine(player.WaitForAnimation("ArenaDoorPullLever", CharacterAnimationLayer.ArenaDoor));
      animator.SetBool("LeverPulled", false);

      // The move is started but not awaited, so the player walks toward the door while it opens.
      StartCoroutine(player.MoveToPosition(this.transform.position, playerPositionTolerance, playerMoveTimeout, (bool value) => timedOut=value));
      yield return StartCoroutine(animator.WaitForBool("Open", "Close", true));
      yield return StartCoroutine(player.WaitForAnimation("WoodDoorEnter", CharacterAnimationLayer.DungeonWoodDoor));
   }

   protected override IEnumerator ExitInteract(Player player)
   {
      bool timedOut = false;

      yield return StartCoroutine(player.WaitForAnimation("WoodDoorExit", CharacterAnimationLayer.DungeonWoodDoor));
      // After leaving, the player is walked 1.2 units to the right of the door before the lever is
      // pulled again to close it.
      yield return StartCoroutine(player.MoveToPosition(this.transform.position + new Vector3(1.2f, 0, 0), playerPositionTolerance, playerMoveTimeout, (bool value) => timedOut=value));

      animator.SetBool("LeverPulled", true);
      yield return StartCoroutine(player.WaitForAnimation("ArenaDoorPullLever", CharacterAnimationLayer.ArenaDoor));
      animator.SetBool("LeverPulled", false);
      yield return StartCoroutine(animator.WaitForBool("Open", "Close", false));
   }

   private void SetBestWaveText(int wave)
   {
      bestWaveText.text = wave.ToString();
      backBestWaveText.text = wave.ToString();
   }
}
