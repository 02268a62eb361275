/*
 * Counts a lifetime down each frame, fades the sprite's color over the final part of it, then
 * destroys the object. Call SetDuration first, or the timer starts at zero and the first Update
 * destroys it.
 */
using UnityEngine;

public class Debris : MonoBehaviour {

	public float duration;
	public float fadeOutStartPercent = 0;
	public Color fadeStartColor;
	public Color fadeEndColor;

	private float timer;
	private SpriteRenderer spriteRenderer;

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update () {
		timer -= Time.deltaTime;

		// Fading starts once the remaining fraction drops below fadeOutStartPercent; zero disables
		// it.
		if (PercentRemaining < fadeOutStartPercent && fadeOutStartPercent > 0 && spriteRenderer != null) {
			spriteRenderer.color = Color.Lerp(fadeStartColor, fadeEndColor, GetFadePercent());
		}

		if (timer <= 0) {
			Destroy(gameObject);
		}
	}

	public bool HasSprite {
		get
		{
			return spriteRenderer != null && spriteRenderer.sprite != null;
		}
	}

	public void SetDuration(float duration)
	{
		this.duration = duration;
		this.timer = duration;
	}

	public void SetFadeOut(float percent, Color startColor, Color endColor)
	{
		this.fadeOutStartPercent = percent;
		this.fadeStartColor = startColor;
		this.fadeEndColor = endColor;
	}

	private float PercentRemaining {
		get {
			if (duration != 0) {
				return timer / duration;
			} else {
				// A zero duration counts as full time left, which avoids dividing by zero.
				return 1;
			}
		}
	}

	private float GetFadePercent()
	{
		if (fadeOutStartPercent <= 0) {
			return 0;
		}

		// With a start of 0.5 and 0.25 remaining, this gives 0.5, halfway to the end color.
		return (fadeOutStartPercent - PercentRemaining) / fadeOutStartPercent;
	}
	
}
