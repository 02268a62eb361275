/*
 * A bar that fills over a set time. WaitForProgress starts the timer, Update advances it, and the
 * coroutine waits until the bar is full, then waits for any extra delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarTimed : ProgressBar
{
    public Color startColor;
    public Color endColor;

    private const float minPercent = 0.0f;
    private const float maxPercent = 1.0f;

    private Image barImage;
    private bool progressing;
    private float progressTime;
    private float targetTime;

    protected override void Awake()
    {
        base.Awake();
        barImage = transform.Find("Bar").GetComponent<Image>(); ;
    }

    /// <summary>
    /// Replaces the base easing entirely. The bar only moves while a timed wait is running.
    /// </summary>
    protected override void Update()
    {
        if (progressing)
        {
            progressTime += Time.deltaTime;
            var percent = GetProgressPercent();
            // Stops once the fraction reaches 1, which is what releases the waiting coroutine.
            progressing = percent < maxPercent;
            SetPercent(percent);
        }
    }

    /// <summary>
    /// Draws straight onto the "Bar" image without easing. The colour blends from startColor to
    /// endColor by the same fraction, and y and z scale come from this object's own transform.
    /// </summary>
    public override void SetPercent(float percent)
    {
        barImage.color = GetProgressColor(percent);
        barImage.transform.localScale = new Vector3(percent, transform.localScale.y, transform.localScale.z);
    }

    /// <summary>
    /// The bar restarts from empty on each call. With a time of 2, it is a quarter full after 0.5
    /// seconds and full after 2. The coroutine then waits for the delay, if any.
    /// </summary>
    public IEnumerator WaitForProgress(float time, float delay = 0)
    {
        SetPercent(minPercent);
        progressTime = 0.0f;
        targetTime = time;
        progressing = true;
        while (progressing)
        {
            yield return null;
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
    }

    private float GetProgressPercent()
    {
        // A target time of zero or less is full at once, which ends the wait.
        if (progressing && targetTime > 0)
        {
            return Mathf.Clamp(progressTime / targetTime, minPercent, maxPercent);
        }
        // Reached only once progressing is false. It returns full for a non-positive target time
        // and empty otherwise.
        return targetTime > 0 ? minPercent : maxPercent;
    }

    private Color GetProgressColor(float percent)
    {
        return Color.Lerp(startColor, endColor, percent);
    }
}
