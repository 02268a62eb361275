/*
 * A radial fill shown while the player holds interact near a position. Its fill follows a Cooldown
 * that restarts each time the wheel is shown. On hiding, it tells the Animator whether the fill
 * finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressWheel : MonoBehaviour
{
    public Cooldown timeSpan;
    public float maxDistance;

    private bool visible = false;
    private float percent;
    private Image image;
    private Animator animator;

    /// <summary>
    /// True only when the clamped fill is exactly 1.
    /// </summary>
    public bool Complete => percent == 1;

    private void Awake()
    {
        image = transform.Find("Image").GetComponent<Image>();
        animator = GetComponent<Animator>();
        SetVisible(false);
    }

    private void Update()
    {
        if (visible)
        {
            // Advances the cooldown and mirrors its PercentInverse into the fill. When the
            // cooldown reports it is complete, the wheel hides.
            timeSpan.Update(1);
            SetPercent(timeSpan.PercentInverse);
            if (timeSpan.IsComplete)
            {
                SetVisible(false);
            }
        }
    }

    /// <summary>
    /// Waits frame by frame until the player lets go of interact, moves at least maxDistance away,
    /// or the fill completes. Callers can read Complete afterwards to see which of these happened.
    /// </summary>
    public IEnumerator Trigger(Player player, Vector3 position)
    {
        SetVisible();
        while (player.TryInteract && !Complete && Vector3.Distance(player.Position, position) < maxDistance)
        {
            yield return null;
        }
        SetVisible(false);
    }

    /// <summary>
    /// Showing resets the fill and restarts the cooldown. Hiding sends the current Complete value
    /// to the Animator's "Complete" bool.
    /// </summary>
    private void SetVisible(bool visible = true)
    {
        this.visible = visible;
        animator.SetBool("Open", visible);
        if (visible)
        {
            percent = 0;
            timeSpan.Trigger();
        }
        else
        {
            animator.SetBool("Complete", Complete);
        }
    }

    private void SetPercent(float percent)
    {
        this.percent = Mathf.Clamp(percent, 0, 1);
        image.fillAmount = this.percent;
    }
}
