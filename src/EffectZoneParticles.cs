/*
 * Particle prefabs for each phase of an effect zone. The idle one is a ParticleSystem, because
 * Close stops it, while the charge, release and trigger prefabs are simply instantiated.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectZoneParticles
{
    public ParticleSystem idle;
    public GameObject charge, release, trigger;
}
