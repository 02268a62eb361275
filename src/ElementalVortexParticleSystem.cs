/*
 * Vortex variant holding one child particle system per Element, looked up by name in Awake, with
 * SetElement activating only the chosen one's GameObject. The overrides act only on children
 * active in the hierarchy, so SetElement decides which effect clearing, playing, stopping and the
 * timed wait reach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementalVortexParticleSystem : VortexParticleSystem
{
	private List<ElementParticleSystem> elementParticles;

	private void Awake()
	{
		elementParticles = new List<ElementParticleSystem>();
		foreach (Element element in (Element[])global::System.Enum.GetValues(typeof(Element)))
		{
			// For each enum value X a child named XParticles must exist; if it is missing, Find
			// returns null and the GetComponent call throws.
			elementParticles.Add(new ElementParticleSystem(element, transform.Find(string.Format("{0}Particles", element)).GetComponent<ParticleSystem>()));
		}
	}

	public void SetElement(Element element)
	{
		foreach (ElementParticleSystem elementParticle in elementParticles)
		{
			elementParticle.particleSystem.gameObject.SetActive(elementParticle.element == element);
		}
	}

	public override void ClearParticles()
	{
		foreach (ElementParticleSystem elementParticle in elementParticles)
		{
			if (elementParticle.particleSystem.gameObject.activeInHierarchy)
			{
				elementParticle.particleSystem.Clear();
			}
		}
	}

	public override void EnableParticles(bool enable = true)
	{
		foreach (ElementParticleSystem elementParticle in elementParticles)
		{
			if (elementParticle.particleSystem.gameObject.activeInHierarchy)
			{
				if (enable)
				{
					elementParticle.particleSystem.Play();
				}
				else
				{
					elementParticle.particleSystem.Stop();
				}
			}
		}
	}

	public override IEnumerator WaitForEnableParticles(bool enable = true)
	{
		float longestLifetime = 0f;
		foreach (ElementParticleSystem elementParticle in elementParticles)
		{
			// Only active children count; the longest constant start lifetime sets the wait, which
			// stays 0 when none is active.
			if (elementParticle.particleSystem.gameObject.activeInHierarchy && elementParticle.particleSystem.main.startLifetime.constant > longestLifetime)
			{
				longestLifetime = elementParticle.particleSystem.main.startLifetime.constant;
			}
		}
		EnableParticles(enable);
		yield return new WaitForSeconds(longestLifetime);
	}
}
