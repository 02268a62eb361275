/*
 * Eases the x scale of a child "ProgressBar" toward a target fraction that SetPercent stores.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public float easeFactor;

    private const float updateTolerance = 0.001f;

    private Transform bar;
    private float percent;
    
    protected virtual void Awake()
    {
        bar = transform.Find("ProgressBar");
    }

    protected virtual void Update()
    {
        var barPercent = bar.localScale.x;
        if (Mathf.Abs(barPercent - percent) > updateTolerance)
        {
            // Moves the bar a share of the remaining gap each frame. From 0.2 toward 1, with
            // easeFactor 5 and a 0.02-second frame, t is 0.1 and the scale becomes 0.28.
            bar.localScale = new Vector3(Mathf.Lerp(barPercent, percent, Time.deltaTime * easeFactor), 1, 1);
        }
        else if (barPercent != percent)
        {
            // Once within 0.001 of the target, the bar snaps onto it so the easing ends.
            bar.localScale = new Vector3(percent, 1, 1);
        }
    }

    public virtual void SetPercent(float percent)
    {
        // Values are clamped, so 1.5 fills the bar and −0.2 empties it.
        percent = Mathf.Clamp(percent, 0, 1);
        this.percent = percent;
    }
}
