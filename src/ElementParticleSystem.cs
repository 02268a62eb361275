/*
 * Serializable pairing of one Element value with the ParticleSystem that
 * ElementalVortexParticleSystem shows for it.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementParticleSystem
{
	public Element element;

	public ParticleSystem particleSystem;

	public ElementParticleSystem(Element element, ParticleSystem particleSystem)
	{
		this.element = element;
		this.particleSystem = particleSystem;
	}
}
