/*
 * Per-element portal door settings, serialized for the inspector and matched by element in
 * DungeonPortalDoor.
 */
using System;

using UnityEngine;

[Serializable]
public class DungeonPortalDoorParameters
{
    public Element element;

    public Sprite keySprite;
    public GameObject elementSymbol;
    public ParticleSystem portalParticles;
    public ParticleSystem insertKeyParticles;
    public ParticleSystem openParticles;
    public ParticleSystem enterParticles;
}
