/*
 * Defeat screen that, when opened, slows game time, plays a sound, waits and animates open;
 * closing restores normal time and animates closed.
 */
using UnityEngine;
using System.Collections;

public class DefeatOverlay : MonoBehaviour {

	public static DefeatOverlay Instance { get; private set; }

	private Animator animator;
	private ShadowText text;

	public AudioClip defeatSound1;
	public AudioClip defeatSound2;

	public float openDelay;
	public float timeScale;

	private void Awake() {
		Instance = this;
		animator = GetComponent<Animator>();
		text = transform.Find("BorderShadow").Find("CenterStrip").Find("Text").GetComponent<ShadowText>();
	}

	public IEnumerator WaitForSetOpen(bool open = true) {
		// Set first because the open delay below is computed from the new scale.
		Time.timeScale = open ? timeScale : 1f;

		if (open) {
			AudioSourceManager.Instance.PlayOneShot(defeatSound1, 0.8f);
			// WaitForSeconds counts scaled time, so multiplying by the scale keeps the real wait
			// at openDelay: with 2 and scale 0.5 it waits 1 scaled second, which is 2 real
			// seconds.
			yield return new WaitForSeconds(openDelay * Time.timeScale);
		}

		AudioSourceManager.Instance.PlayOneShot(defeatSound2, 0.2f);
		yield return StartCoroutine(animator.WaitForBool("Open", "Close", open, 0, 0.1f, 2));
	}

	public void SetText(string text) {
		this.text.SetText(text);
	}
}
