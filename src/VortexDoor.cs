/*
 * A door that shows its open state with a vortex particle system, sounds and a random elemental
 * effect, and that never unlocks through the usual door path. Opening plays the particles before
 * marking the door open and interactable, while closing marks it first, so the player can't enter
 * while the vortex winds down. Entering plays the warp animation and hides the vortex, and exiting
 * brings the vortex back.
 */
using System.Collections;
using UnityEngine;

public abstract class VortexDoor : Door
{
  private float soundVolume = 1.0f;

  [Header("Vortex Door")]
  public ElementGameObject[] effects;
  public AudioClip openSound;
  public AudioClip closeSound;
  public AudioClip enterSound;
  public AudioClip openPopSound;
  public AudioClip closePopSound;

  protected VortexParticleSystem vortex;

  protected override void Awake()
  {
    base.Awake();
    vortex = transform.Find("Vortex").GetComponent<VortexParticleSystem>();
  }

  protected override bool CanUnlock()
  {
    return false;
  }

  protected override IEnumerator Unlock(Player player)
  {
    yield return null;
  }

  public override IEnumerator SetOpen(bool open = true)
  {
    if (open)
    {
      yield return StartCoroutine(EnableVortexParticles(true));
    }

    this.open = open;
    interactable = open;

    if (!open)
    {
      yield return StartCoroutine(EnableVortexParticles(false));
    }
  }

  public IEnumerator EnableVortexParticles(bool enableParticles = true)
  {
    AudioSourceManager.Instance.PlaySound(enableParticles ? openSound : closeSound, transform.position, soundVolume);

    yield return StartCoroutine(vortex.WaitForEnableParticles(enableParticles));

    AudioSourceManager.Instance.PlaySound(enableParticles ? openPopSound : closePopSound, transform.position, soundVolume);

    // Spawns a new effect at the door after each open or close. GetEffect picks uniformly from
    // effects, since the integer Random.Range excludes its upper bound.
    Instantiate(GetEffect(), transform.position, Quaternion.identity);
  }

  protected override IEnumerator EnterInteract(Player player)
  {
    AudioSourceManager.Instance.PlaySound(enterSound, transform.position, soundVolume);
    yield return StartCoroutine(player.WaitForAnimation("Warp", CharacterAnimationLayer.DungeonVortexDoor));
    vortex.EnableParticles(false);
  }

  protected override IEnumerator ExitInteract(Player player)
  {
    AudioSourceManager.Instance.PlaySound(enterSound, transform.position, soundVolume);
    yield return StartCoroutine(vortex.WaitForEnableParticles(true));
  }

  public IEnumerator CloseAndDestroy()
  {
    yield return StartCoroutine(SetOpen(false));
    // Destroys the object only after closing finishes, so the closing coroutine runs to its end.
    Destroy(gameObject);
  }

  public void Clear()
  {
    // Stops and clears the vortex at once, with no sound or effect, unlike EnableVortexParticles.
    vortex.EnableParticles(false);
    vortex.ClearParticles();
  }

  protected override CharacterAnimationLayer CharacterAnimationLayer => CharacterAnimationLayer.DungeonVortexDoor;

  protected virtual GameObject GetEffect()
  {
    // An empty array throws.
    return effects[Random.Range(0, effects.Length)].gameObject;
  }
}
