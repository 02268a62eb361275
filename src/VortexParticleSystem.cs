/*
 * Spins its transform around Z at rotation degrees per second and drives one child named
 * Particles, whose constant start lifetime sets how long WaitForEnableParticles waits after
 * playing or stopping it.
 */
using System.Collections;
using UnityEngine;

public class VortexParticleSystem : MonoBehaviour
{
	public float rotation;

	private ParticleSystem particles;

	private void Awake()
	{
		particles = transform.Find("Particles").GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		transform.Rotate(0f, 0f, Time.deltaTime * rotation);
	}

	public virtual void ClearParticles()
	{
		particles.Clear();
	}

	public virtual void EnableParticles(bool enable = true)
	{
		if (enable)
		{
			particles.Play();
		}
		else
		{
			particles.Stop();
		}
	}

	public virtual IEnumerator WaitForEnableParticles(bool enable = true)
	{
		EnableParticles(enable);
		yield return new WaitForSeconds(particles.main.startLifetime.constant);
	}
}
