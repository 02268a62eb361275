/*
 * One beam shot from an emitter. It raycasts from its own position each time the emitter calls
 * UpdateAngle, and it sizes and rotates its visual to reach the first hit or maxDistance. A
 * collision point at the beam's end deals the damage, and Disabled locks the beam off until it is
 * re-enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class Beam : MonoBehaviour
{
    public float maxDistance;
    public BeamVisual beamVisual;
    public bool Disabled { get; private set; }
    public AudioClip beamSound;

    private readonly int layerMask = ~(GameLayer.Ability.GetMask() + GameLayer.Interactable.GetMask() + GameLayer.Debris.GetMask() + GameLayer.IgnoreRaycast.GetMask() + GameLayer.Item.GetMask() + GameLayer.UI.GetMask());
        
    private float angle;
    private BeamVisual visual;
    private BeamCollisionPoint collisionPoint;

    private void Awake()
    {
        visual = Instantiate(beamVisual, transform);
    }

    /// <summary>
    /// This must run after Awake has created the visual and before SetFaction, which uses the
    /// collision point it creates. The beam starts hidden.
    /// </summary>
    public void SetDescriptor(BeamEmitterDescriptor descriptor)
    {
        visual.SetDescriptor(descriptor);
        collisionPoint = Instantiate(descriptor.beamCollisionPoint, transform);
        SetActive(false);
    }

    public void SetFaction(Faction faction)
    {
        collisionPoint.SetFaction(faction);
    }

    public void SetAngle(float angle)
    {
        this.angle = angle;
    }

    /// <summary>
    /// The angles are in radians: the emitter's current angle plus this beam's fixed offset. The
    /// visual takes degrees.
    /// </summary>
    public void UpdateAngle(float parentAngle)
    {
        float totalAngle = parentAngle + angle;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, GetDirection(totalAngle), maxDistance, layerMask);
        // When the ray hits nothing, the beam ends at maxDistance.
        Vector2 end = hit.collider != null ? hit.point : (Vector2)transform.position + GetDirection(totalAngle) * maxDistance;
        visual.SetLength(Vector2.Distance(transform.position, end));
        visual.SetAngle(Mathf.Rad2Deg * totalAngle);

        if (collisionPoint != null)
        {
            collisionPoint.transform.position = end;
        }
    }

    public void SetActive(bool active = true)
    {
        if (!Disabled)
        {
            visual.SetVisible(active);
            // The beam sound plays on both show and hide, but never while the beam is disabled.
            AudioSourceManager.Instance.PlaySound(beamSound, transform.position, 0.5f);

            if (collisionPoint != null)
            {
                collisionPoint.SetActive(active);
            }
        }
    }

    /// <summary>
    /// The order matters. When enabling, Disabled is cleared first so SetActive can show the beam.
    /// When disabling, the beam is hidden before Disabled is set, because SetActive ignores every
    /// call made while Disabled is set.
    /// </summary>
    public void SetDisabled(bool disabled = true)
    {
        if (!disabled)
        {
            Disabled = false;
        }

        SetActive(!disabled);

        if (disabled)
        {
            Disabled = true;
        }
    }

    private Vector2 GetDirection(float angle)
    {
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }
}
