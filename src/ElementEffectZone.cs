/*
 * Per-element settings that EffectZone.SetElement applies: the sprite, the ability fired, the
 * light colour and the particles.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementEffectZone
{
    public Element element;
    public Sprite sprite;
    public Ability ability;
    public Color lightColor;
    public EffectZoneParticles particles;
}
