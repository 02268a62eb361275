/*
 * Controls how one beam looks: the turret sprite, a tinted beam sprite, particle systems stretched
 * along the beam, and an animator "Open" flag. Awake caches the "Turret" and "Sprite" children.
 * SetDescriptor instantiates the descriptor's particle prefab under this transform and records its
 * particle systems. SetLength then resizes the sprite and reshapes every recorded system, and
 * SetVisible starts or stops them and sets the animator. Before SetDescriptor runs, the particle
 * list is empty, so SetVisible only changes the animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeamVisual : MonoBehaviour
{
    public float width;

    private SpriteRenderer turretSprite;
    private SpriteRenderer beamSprite;
    private List<ParticleSystem> particles;
    private Animator animator;

    void Awake()
    {
        turretSprite = transform.Find("Turret").GetComponent<SpriteRenderer>();
        beamSprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        particles = new List<ParticleSystem>();
    }
    
    public void SetDescriptor(BeamEmitterDescriptor descriptor)
    {
        beamSprite.color = descriptor.beamColor;
        turretSprite.sprite = descriptor.turretSprite;
        particles = GetAllParticles(Instantiate(descriptor.beamParticles, transform));
    }

    public void SetVisible(bool visible = true)
    {
        SetParticlesEnabled(visible);
        animator.SetBool("Open", visible);
    }

    public void SetAngle(float angle)
    {
        // Rotates about the z axis, with the angle in degrees, relative to the parent.
        transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    /// <summary>
    /// The beam lies along local x. For length 8 and width 0.5, the sprite becomes 8 by 0.5, each
    /// shape is scaled (0.5, 0.5, 8), and it is centred at (4, 0, 0), halfway along the beam.
    /// </summary>
    public void SetLength(float length)
    {
        beamSprite.size = new Vector2(length, width);

        Vector3 scale = new Vector3(width, width, length);
        Vector3 position = new Vector3(length / 2, 0, 0);

        foreach (ParticleSystem particleSystem in particles)
        {
            ParticleSystem.ShapeModule shapeModule = particleSystem.shape;
            shapeModule.scale = scale;
            shapeModule.position = position;
        }
    }

    /// <summary>
    /// Only direct children with a ParticleSystem are collected; deeper descendants are not
    /// resized.
    /// </summary>
    private List<ParticleSystem> GetAllParticles(ParticleSystem particleSystem)
    {
        // The instantiated root is put first, and SetParticlesEnabled relies on that order.
        List<ParticleSystem> allParticles = new List<ParticleSystem>() { particleSystem };
        foreach (Transform child in particleSystem.transform)
        {
            ParticleSystem childParticleSystem = child.GetComponent<ParticleSystem>();
            if (childParticleSystem != null)
            {
                allParticles.Add(childParticleSystem);
            }
        }
        return allParticles;
    }

    /// <summary>
    /// Play(true) and Stop(true) also act on the root's child systems, so toggling the first entry
    /// toggles the whole effect.
    /// </summary>
    private void SetParticlesEnabled(bool enable = true)
    {
        if (particles.Count > 0)
        {
            if (enable)
            {
                particles[0].Play(true);
            }
            else
            {
                particles[0].Stop(true);
            }
        }
    }
}
