/*
 * Base behaviour for objects the player walks up to and uses. While the player stays in the
 * trigger and the object is interactable and not busy, TryInteract locks player input, waits on
 * the progress wheel, zooms the camera in, moves the player to the offset position and hands
 * control to the subclass's StartInteract. A timeout at either wait runs StopInteract, which
 * resets the zoom, runs ExitInteract only if interacting was set, and gives input back.
 */
using System.Collections;
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
  public Vector2 playerPositionOffset;
  public float playerPositionTolerance;
  public float playerMoveTimeout;

  protected bool busy;
  protected bool interacting;
  protected bool interactable;
  protected Animator animator;

  protected virtual void Awake()
  {
    animator = GetComponent<Animator>();
    interactable = true;
  }

  protected abstract IEnumerator StartInteract(Player player);
  protected abstract IEnumerator EnterInteract(Player player);
  protected abstract IEnumerator ExitInteract(Player player);

  void OnTriggerStay2D(Collider2D collision)
  {
    if (interactable && !busy && GameTag.Player.Contains(collision.gameObject))
    {
      var player = collision.gameObject.GetComponent<Player>();
      if (player.CanStartInteract)
        StartCoroutine(TryInteract(player));
    }
  }

  IEnumerator TryInteract(Player player)
  {
    Debug.Log("Try enter " + this);

    // Busy is set before the first yield so that later trigger-stay calls during the same contact
    // can't start a second attempt.
    SetBusy(player);

    bool timedOut = false;
    yield return StartCoroutine(player.WaitForProgressWheel(transform.position, value => timedOut = value));

    if (!timedOut)
    {
      CameraController.Instance.Zoom(ZoomLevel.CloseUp);
      yield return StartCoroutine(player.MoveToPosition(transform.position + (Vector3)playerPositionOffset, playerPositionTolerance, playerMoveTimeout, value => timedOut = value));

      if (!timedOut)
      {
        yield return StartCoroutine(StartInteract(player));
      }
    }

    if (timedOut)
    {
      yield return StartCoroutine(StopInteract(player));
    }
  }

  protected IEnumerator StopInteract(Player player)
  {
    CameraController.Instance.Zoom(ZoomLevel.Default);

    if (interacting)
    {
      interacting = false;
      yield return StartCoroutine(ExitInteract(player));
    }

    SetBusy(player, false);
  }

  protected void SetBusy(Player player, bool busy = true)
  {
    this.busy = busy;
    // Input is blocked exactly while the object is busy.
    player.ReceiveInput(!busy);
  }

  public void SetInteractable(bool interactable = true)
  {
    this.interactable = interactable;
  }

  void PlaySound(AudioClip audioClip)
  {
    AudioSourceManager.Instance.PlaySound(audioClip, transform.position, 1f);
  }
}
