/*
 * A serializable ElementColor that also carries a ParticleSystem reference.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementColorParticleSystem : ElementColor
{

    public ParticleSystem particleSystem;

}
