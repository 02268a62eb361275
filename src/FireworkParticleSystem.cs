/*
 * Launched firework: Awake pushes the Rigidbody2D with a random force, starts the fuse cooldown
 * and plays a launch clip. Update ticks the fuse and, once it completes, sets exploded so Explode
 * starts a single time; Explode stops the trail, plays a burst sound, spawns the burst prefab and
 * destroys the object after destroyDelay. SetTrailParticles and SetBurstParticles must run before
 * the fuse ends, since Explode uses both.
 */
using System.Collections;
using UnityEngine;

public class FireworkParticleSystem : MonoBehaviour
{
	public RandomAudioClipCollection launchSound;

	public RandomAudioClipCollection explodeSound;

	public RandomVector2Range startForce;

	public RandomCooldown fuseCooldown;

	public float destroyDelay;

	private Rigidbody2D rigidBody2D;

	private ParticleSystem trailParticles;

	private GameObject burstParticles;

	private AudioSource audioSource;

	private bool exploded;

	private void Awake()
	{
		rigidBody2D = GetComponent<Rigidbody2D>();
		audioSource = GetComponent<AudioSource>();
		rigidBody2D.AddForce(startForce.Next());
		fuseCooldown.Trigger();
		audioSource.clip = launchSound.GetAudioClip();
		audioSource.Play();
	}

	private void Update()
	{
		if (!exploded)
		{
			fuseCooldown.Update(1f);
			if (fuseCooldown.IsComplete)
			{
				exploded = true;
				StartCoroutine(Explode());
			}
		}
	}

	private IEnumerator Explode()
	{
		trailParticles.Stop();
		AudioSourceManager.Instance.PlaySound(explodeSound.GetAudioClip(), transform.position, 0.2f);
		Object.Instantiate(burstParticles, base.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(destroyDelay);
		Object.Destroy(base.gameObject);
	}

	public void SetTrailParticles(ParticleSystem trailParticles)
	{
		this.trailParticles = Object.Instantiate(trailParticles, base.transform);
	}

	public void SetBurstParticles(GameObject burstParticles)
	{
		this.burstParticles = burstParticles;
	}
}
