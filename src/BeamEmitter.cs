/*
 * Drives a turret that rotates and fires beams and can be knocked out by hits. Awake plays the
 * open animation, and SetDescriptor builds the beams, where only the first beam starts enabled and
 * the rest come back one per hitRecharge completion. While active, Update ticks the timers,
 * rotates toward desiredAngle according to the behavior, may pulse the beams and re-aims every
 * beam. Enemy ability hits disable one beam per point of damage. When the duration cooldown
 * completes, the emitter closes and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class BeamEmitterBehaviorExtensionMethods
{
    public static bool TracksTarget(this BeamEmitterBehavior beamEmitterBehavior)
    {
        return beamEmitterBehavior == BeamEmitterBehavior.TrackBoss
            || beamEmitterBehavior == BeamEmitterBehavior.TrackPlayer;
    }

    /// <summary>
    /// Focused emitters (those that track a target) fan their beams closely by beamSpread instead
    /// of spreading them around the full circle.
    /// </summary>
    public static bool FocusBeams(this BeamEmitterBehavior beamEmitterBehavior)
    {
        return TracksTarget(beamEmitterBehavior);
    }

    public static bool SimpleRotation(this BeamEmitterBehavior beamEmitterBehavior)
    {
        return beamEmitterBehavior == BeamEmitterBehavior.Oscillate
            || beamEmitterBehavior == BeamEmitterBehavior.Rotate;
    }
}

[Serializable]
public class BeamEmitterPulseDuration
{
    public float onDuration;
    public float offDuration;

    /// <summary>
    /// Pulsing needs both durations to be positive. Setting either one to 0 ends a running Pulse
    /// loop after its current cycle.
    /// </summary>
    public bool ShouldPulse => onDuration > 0 && offDuration > 0;
}

[Serializable]
public class BeamEmitterDescriptor
{
    public Element element;
    public BeamEmitterBehavior behavior;
    public Sprite insideSprite;
    public Sprite outsideSprite;
    public Sprite turretSprite;
    public Color lightColor;
    public Color beamColor;

    public GameObject hitParticles;
    public ParticleSystem beamParticles;
    public BeamCollisionPoint beamCollisionPoint;
}

[Serializable]
public class BeamEmitterPulseDurationLevel
{
    public int level;
    public BeamEmitterPulseDuration pulseDuration;
}

public class BeamEmitter : MonoBehaviour
{
    public Beam beam;
    public Cooldown duration;
    public Cooldown hitRecharge;
    public Cooldown oscillateTimer;
    public BeamEmitterBehavior behavior;
    public int beamCount;
    public float beamSpread;
    public AudioClip spawnSound;
    public AudioClip hitSound;
    public AudioClip destroySound;

    private float currentAngle;
    private float desiredAngle;
    public float rotationSpeed;
    public BeamEmitterPulseDuration pulseDuration;

    //beams
    private Beam[] beams;

    //sprites
    private SpriteRenderer outsideSprite;
    private SpriteRenderer insideSprite;
    private Transform gemCoverMask;

    //light
    private Light pointLight;

    //other
    private Animator animator;
    private GameObject hitParticles;

    private const float minRotationAngle = 0.01f;

    private bool active;
    private bool pulsing;

    private Transform target;
    private Faction faction;

    private const float soundVolume = 0.5f;

    private void Awake()
    {
        Transform spriteTransform = transform.Find("Sprite");
        outsideSprite = spriteTransform.Find("Outside").GetComponent<SpriteRenderer>();
        insideSprite = spriteTransform.Find("Inside").GetComponent<SpriteRenderer>();
        gemCoverMask = spriteTransform.Find("GemCoverMask");

        pointLight = transform.Find("Light").GetComponent<Light>();

        animator = GetComponent<Animator>();

        beams = new Beam[0];

        // The beam array is still empty here, so the beams SetDescriptor creates later are shown
        // when this open animation finishes.
        StartCoroutine(SetActive(true));

        duration.Trigger();
    }

    private void Start()
    {
        AudioSourceManager.Instance.PlaySound(spawnSound, transform.position, soundVolume);
    }

    private void Update()
    {
        if (active)
        {
            duration.Update();
            hitRecharge.Update();
            // The cover scales with the disabled share, less the part of the next recharge. For
            // example, with 4 beams, 3 disabled and a PercentInverse of 0.5, the scale is 0.75 -
            // 0.125 = 0.625.
            gemCoverMask.localScale = new Vector3(1.0f, GetDisabledBeamsPercent());

            if (HasDisabledBeams && hitRecharge.IsComplete)
            {
                SetBeamDisabled(false);
            }

            // Destroy clears active before its first yield, so this branch starts it only once.
            if (duration.IsComplete)
            {
                StartCoroutine(Destroy());
            }
            else
            {
                UpdateBehavior();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Damage is taken only from objects on the ability layer that carry an
        // AbilityObjectCollider of another faction, and only while at least one beam is still
        // enabled.
        if (CanBeHit && GameLayer.Ability.Contains(collision.gameObject))
        {
            AbilityObjectCollider abilityObject = collision.gameObject.GetComponent<AbilityObjectCollider>();
            if (abilityObject != null && abilityObject.Faction != faction)
            {
                ReceiveHit(abilityObject.ObjectValue);
            }
        }
    }

    private void ClearBeams()
    {
        if (beams != null)
        {
            foreach (Beam beam in beams)
            {
                Destroy(beam.gameObject);
            }
        }

        beams = new Beam[0];
    }

    private void InstantiateBeams()
    {
        ClearBeams();
        beams = new Beam[beamCount];
        Transform beamParent = transform.Find("Beams");
        float angleSpread = GetBeamSpread();
        float startAngle = GetBeamStart();
        for (int i = 0; i < beamCount; i++)
        {
            beams[i] = Instantiate(beam, beamParent);
            // For example, 3 focused beams with a spread of 0.2 get offsets 0.2, 0 and -0.2,
            // centered on the current angle. 4 unfocused beams get offsets 0, -π/2, -π and -3π/2.
            beams[i].SetAngle(startAngle - (angleSpread * i));
            beams[i].UpdateAngle(currentAngle);
        }
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
        if (target != null)
        {
            currentAngle = AnglePointingToPosition(target.position);
        }
    }

    /// <summary>
    /// This only reaches beams that already exist. Beams that a later SetDescriptor creates do not
    /// receive the faction.
    /// </summary>
    public void SetFaction(Faction faction)
    {
        this.faction = faction;
        foreach (Beam b in beams)
        {
            b.SetFaction(faction);
        }
    }

    public void SetDescriptor(BeamEmitterDescriptor descriptor)
    {
        if (descriptor != null)
        {
            SetBehavior(descriptor.behavior);
            outsideSprite.sprite = descriptor.outsideSprite;
            insideSprite.sprite = descriptor.insideSprite;

            pointLight.color = descriptor.lightColor;
            hitParticles = descriptor.hitParticles;

            InstantiateBeams();

            foreach (Beam b in beams)
            {
                b.SetDescriptor(descriptor);
            }

            // Runs after every beam has its descriptor, because disabling a beam hides its
            // collision point.
            DisableAdditionalBeams();
        }
    }

    private void SetBehavior(BeamEmitterBehavior behavior)
    {
        this.behavior = behavior;

        if (behavior.SimpleRotation())
        {
            // A target of ±2π lies outside the wrapped range of -π to π, so the turret never
            // reaches it and keeps turning one way. Oscillate reverses that way by negating the
            // target.
            desiredAngle = RandomDirection() * (2 * Mathf.PI);
        }
    }

    private void UpdateBehavior()
    {
        if (behavior.TracksTarget() && target != null)
        {
            desiredAngle = AnglePointingToPosition(target.position);
        }

        if (pulseDuration.ShouldPulse && !pulsing)
        {
            pulsing = true;
            StartCoroutine(Pulse());
        }

        UpdateCurrentAngle();

        if (behavior == BeamEmitterBehavior.Oscillate)
        {
            oscillateTimer.Update();
            if (oscillateTimer.IsComplete)
            {
                desiredAngle *= -1.0f;
                oscillateTimer.Trigger();
            }
        }

        outsideSprite.transform.localRotation = Quaternion.AngleAxis(Mathf.Rad2Deg * currentAngle, Vector3.forward);
        foreach (Beam b in beams)
        {
            b.UpdateAngle(currentAngle);
        }
    }

    private IEnumerator Pulse()
    {
        while (pulseDuration.ShouldPulse)
        {
            yield return new WaitForSeconds(pulseDuration.onDuration);
            SetBeamsActive(false);
            yield return new WaitForSeconds(pulseDuration.offDuration);
            SetBeamsActive(true);
        }

        pulsing = false;
    }

    /// <summary>
    /// Wrapping keeps currentAngle between -π and π, the same range Atan2 returns for tracked
    /// targets.
    /// </summary>
    private void UpdateCurrentAngle()
    {
        currentAngle += GetRotationAmount(currentAngle, desiredAngle);
        if (currentAngle < -Mathf.PI)
        {
            currentAngle += 2 * Mathf.PI;
        }
        else if (currentAngle > Mathf.PI) 
        {
            currentAngle -= 2 * Mathf.PI;
        }
    }

    /// <summary>
    /// On closing, the emitter stops and hides its beams first, then waits 0.33 seconds before the
    /// destroy sound and the close animation. On opening, the beams show only after the animator
    /// helper finishes.
    /// </summary>
    private IEnumerator SetActive(bool active)
    {
        if (!active)
        {
            this.active = false;
            SetBeamsActive(false);

            yield return new WaitForSeconds(0.33f);
            AudioSourceManager.Instance.PlaySound(destroySound, transform.position, soundVolume);
        }

        yield return StartCoroutine(animator.WaitForBool("Open", "Close", active));

        if (active)
        {
            this.active = true;
            SetBeamsActive(true);
        }
    }

    public IEnumerator Destroy()
    {
        yield return StartCoroutine(SetActive(false));
        Destroy(gameObject);
    }

    private float GetBeamSpread()
    {
        if (beamCount <= 0)
        {
            return 0;
        }
        else
        {
            return behavior.FocusBeams() ? beamSpread : ((2 * Mathf.PI) / beamCount);
        }
    }

    private float GetBeamStart()
    {
        return behavior.FocusBeams() ? ((beamCount - 1) / 2.0f) * beamSpread : 0;
    }

    private float GetRotationAmount(float currentAngle, float desiredAngle)
    {
        // A tracking emitter turns the short way round. With current 3.0 and desired -3.0, the
        // sign is -1, but the gap of 6 is more than π, so the emitter turns positive and wraps
        // past π. The None behavior always counts as reached, so it never turns.
        float direction = ReachedDesiredAngle(currentAngle, desiredAngle) ? 0 : Mathf.Sign(desiredAngle - currentAngle);
        if (ShouldReverseDirection(currentAngle, desiredAngle))
        {
            direction *= -1;
        }
        return direction * rotationSpeed * Time.deltaTime;
    }

    private bool ReachedDesiredAngle(float currentAngle, float desiredAngle)
    {
        return Mathf.Abs(currentAngle - desiredAngle) <= minRotationAngle || behavior == BeamEmitterBehavior.None;
    }

    private float GetAngle(Vector2 vector)
    {
        return Mathf.Atan2(vector.y, vector.x);
    }

    private float AnglePointingToPosition(Vector3 position)
    {
        return GetAngle(Vector3.Normalize(position - transform.position));
    }

    private bool ShouldReverseDirection(float currentAngle, float desiredAngle)
    {
        return !behavior.SimpleRotation() && Mathf.Abs(currentAngle - desiredAngle) > Mathf.PI;
    }

    private float RandomDirection()
    {
        return UnityEngine.Random.value < 0.5f ? -1 : 1;
    }

    private void SetBeamsActive(bool active = true)
    {
        foreach (Beam beam in beams)
        {
            beam.SetActive(active);
        }
    }

    private bool CanBeHit => active && GetDisabledBeamCount() < beams.Length;

    /// <summary>
    /// Each point of damage disables one more beam. Damage of 0 disables nothing, but the hit sound
    /// still plays.
    /// </summary>
    private void ReceiveHit(int damage)
    {
        for (int i = 0; i < damage; i++)
        {
            SetBeamDisabled();
        }

        AudioSourceManager.Instance.PlaySound(hitSound, transform.position, soundVolume);
    }

    /// <summary>
    /// Acts on the first beam not already in the requested state. A hit disables one enabled beam,
    /// and a recharge re-enables one disabled beam. Each change triggers hitRecharge again while
    /// any beam is still disabled, so beams come back one per completed recharge.
    /// </summary>
    private void SetBeamDisabled(bool disabled = true)
    {
        foreach (Beam beam in beams)
        {
            if (beam.Disabled != disabled)
            {
                animator.SetTrigger("Hit");
                beam.SetDisabled(disabled);
                SpawnHitParticles();

                if (!HasDisabledBeams)
                {
                    break;
                }
                else
                {
                    hitRecharge.Trigger();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Beam 0 stays live, and the recharge timer starts bringing the others back one by one.
    /// </summary>
    private void DisableAdditionalBeams()
    {
        if (beams.Length > 1)
        {
            for (int i = 1; i < beams.Length; i++)
            {
                beams[i].SetDisabled(true);
            }

            hitRecharge.Trigger();
        }
    }

    private void SpawnHitParticles()
    {
        if (hitParticles != null)
        {
            Instantiate(hitParticles, transform);
        }
    }

    private int GetDisabledBeamCount()
    {
        int count = 0;
        foreach (Beam beam in beams)
        {
            if (beam.Disabled)
            {
                count++;
            }
        }

        return count;
    }

    private float GetDisabledBeamsPercent()
    {
        if (HasDisabledBeams)
        {
            return ((float)GetDisabledBeamCount() / beams.Length) - ((hitRecharge.PercentInverse) / beams.Length);
        }
        else
        {
            return 0;
        }
    }

    private bool HasDisabledBeams => GetDisabledBeamCount() > 0;
}
