/*
 * Wraps a UI Image as a square map tile that can be sized, placed and recoloured, either at once
 * or faded over time through a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapTile : MonoBehaviour
{
    private Image image;
    private RectTransform rectTransform;
    private void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetSize(float size)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
    }

    public void SetPosition(Vector3 position)
    {
        rectTransform.localPosition = position;
    }

    public void SetColor(Color color)
    {
        image.color = color;
    }

    public void SetColorOverTime(Color color, float duration)
    {
        StartCoroutine(TransitionColor(color, duration));
    }

    /// <summary>
    /// Each frame lerps from the image's current colour, not a fixed start, so the change eases
    /// out. With a 1-second duration, the 0.5-second frame moves the colour halfway from wherever
    /// it is. Once elapsed passes duration, Lerp's clamp lands exactly on the target. A duration of
    /// zero or less never enters the loop, so the colour does not change.
    /// </summary>
    private IEnumerator TransitionColor(Color color, float duration)
    {
        var elapsed = 0.0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            var percent = duration > 0 ? elapsed / duration : 1;
            SetColor(Color.Lerp(image.color, color, percent));
            yield return null;
        }
    }
}
