/*
 * Runs an effect zone through three states: charging, active, then expired. Open plays the spawn
 * sound and charge particles and waits chargeDuration. It then plays release and idle particles
 * and the open sound, sets the animator, starts the duration and marks the zone active. While
 * active, Update ticks both cooldowns, and a grounded character of another faction inside the
 * trigger fires the ability at most once per triggerCooldown. When the duration ends, Close stops
 * the idle particles, plays the close sound, waits on the animator and destroys the zone.
 * SetElement must run before Start, because Open uses the particles it sets.
 */
using System.Collections;
using UnityEngine;

public class EffectZone : MonoBehaviour
{
    public Faction faction;
    public Cooldown duration;
    public float chargeDuration;
    public Cooldown triggerCooldown;
    public AudioClip spawnSound, openSound, triggerSound, closeSound;

    private SpriteRenderer sprite;
    private Light pointLight;
    private Transform chargeReleaseTransform;
    private Animator animator;
    private Ability ability;
    private ParticleSystem idleParticles;
    private EffectZoneParticles particles;
    /// <summary>
    /// Charging is true from Awake until Open finishes. Active is true from then until the duration
    /// completes, and neither is true afterwards.
    /// </summary>
    private bool active;
    private bool charging;

    private const float soundVolume = 0.5f;

    private void Awake()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        pointLight = transform.Find("PointLight").GetComponent<Light>();
        chargeReleaseTransform = transform.Find("ChargeRelease");
        animator = GetComponent<Animator>();
        charging = true;
    }

    private void Start()
    {
        StartCoroutine(Open());
    }

    private void Update()
    {
        if (active)
        {
            duration.Update();
            triggerCooldown.Update();

            if (duration.IsComplete)
            {
                // Cleared before Close starts, so Update cannot start it again and triggers stop
                // at once.
                active = false;
                StartCoroutine(Close());
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (active && GameLayer.Character.Contains(collision.gameObject))
        {
            Character character = collision.gameObject.GetComponent<Character>();
            // Characters of the zone's own faction, characters in the air, and hits during the
            // trigger cooldown are all ignored.
            if (character != null && character.faction != faction && character.movement.onGround && triggerCooldown.IsComplete)
            {
                AudioSourceManager.Instance.PlaySound(triggerSound, transform.position, soundVolume);
                Instantiate(particles.trigger, transform.position, Quaternion.identity);
                ability.GetAbilityObjectInstance(transform).Faction = faction;
                triggerCooldown.Trigger();
            }
        }
    }

    private IEnumerator Open()
    {
        AudioSourceManager.Instance.PlaySound(spawnSound, transform.position, soundVolume);
        Instantiate(particles.charge, chargeReleaseTransform);

        yield return new WaitForSeconds(chargeDuration);

        charging = false;
        Instantiate(particles.release, chargeReleaseTransform);
        idleParticles = Instantiate(particles.idle, transform);
        AudioSourceManager.Instance.PlaySound(openSound, transform.position, soundVolume);
        animator.SetBool("Open", true);
        duration.Trigger();
        active = true;
    }

    /// <summary>
    /// Stays false while charging, so a zone that has not opened yet still counts as live.
    /// </summary>
    public bool Expired
    {
        get
        {
            return !active && !charging;
        }
    }

    private IEnumerator Close()
    {
        idleParticles.Stop(true);
        AudioSourceManager.Instance.PlaySound(closeSound, transform.position, soundVolume);

        yield return StartCoroutine(animator.WaitForBool("Open", "Close", false));

        Destroy(gameObject);
    }

    public void SetElement(ElementEffectZone elementEffectZone)
    {
        sprite.sprite = elementEffectZone.sprite;
        ability = elementEffectZone.ability;
        pointLight.color = elementEffectZone.lightColor;
        particles = elementEffectZone.particles;
    }
}
