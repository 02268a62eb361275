/*
 * Base for town buildings. It opens a window once entering finishes and ends the interaction when
 * that window closes, and it plays highlight particles while the player is inside the trigger. A
 * subclass must call FindWindow before any interaction, because StartInteract opens the window
 * without checking it.
 */
using System.Collections;
using UnityEngine;

public abstract class TownInteractable : Interactable
{
  public AchievementType achievementType;

  public string[] unlockMessages;

  protected Player player;

  Window window;
  
  bool highlighted;
  ParticleSystem highlightParticles;

  protected override void Awake()
  {
    base.Awake();
    highlightParticles = transform.Find("HighlightParticles").GetComponent<ParticleSystem>();
  }

  void OnTriggerEnter2D(Collider2D collider)
  {
    if (Player.IsMyCollider(collider))
      SetHighlighted();
  }

  void OnTriggerExit2D(Collider2D collider)
  {
    if (Player.IsMyCollider(collider))
      SetHighlighted(false);
  }

  protected override IEnumerator StartInteract(Player player)
  {
    this.player = player;
    interacting = true;

    yield return StartCoroutine(EnterInteract(player));

    window.SetOpen();
  }

  protected void FindWindow<T>() where T : Window
  {
    window = FindObjectOfType<T>();
    window.OnWindowClosed += OnWindowClosed;
    // Subscribes before closing the window so that the close callback always reaches this object.
    window.SetOpen(false);
  }

  protected T GetWindow<T>() where T : Window
  {
    return (T)window;
  }

  void OnWindowClosed()
  {
    // Unity's null check is true for a destroyed object. A destroyed interactable only
    // unsubscribes, and a live one stops only while an interaction is in progress.
    if (this != null)
    {
      if (busy)
      {
        StartCoroutine(StopInteract(player));
      }
    }
    else
    {
      window.OnWindowClosed -= OnWindowClosed;
    }
  }

  void SetHighlighted(bool highlighted = true)
  {
    // Ignores repeated calls with the same state, so the particles aren't restarted on every
    // trigger event.
    if (this.highlighted != highlighted)
    {
      this.highlighted = highlighted;
      EnableHighlightParticles(highlighted);
    }
  }

  void EnableHighlightParticles(bool enable = true)
  {
    if (enable)
    {
      highlightParticles.Play();
    }
    else
    {
      highlightParticles.Stop();
    }
  }
}
