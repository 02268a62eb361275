/*
 * Moves a vortex toward the player by force and hits with an enemy ability when it is within one
 * unit and its cooldown is ready. Its pull grows in steps over time up to a cap, and Reset, called
 * from Awake and from Storm, restores the base speed. The player transform must be set through
 * SetPlayerTransform before Update runs.
 */
using UnityEngine;

public class StormVortex : MonoBehaviour
{
    public float speed;
    public float maxSpeed;

    public float speedIncrease;
    public int maxSpeedIncreases;

    public Cooldown speedIncreaseFrequency;
    public Cooldown tickCooldown;
    public Ability ability;

    public StormElementVisual elementVisuals;

    Transform playerTransform;
    Rigidbody2D rigidBody2D;

    ParticleSystem particles;
    Light pointLight;

    float speedScalar;
    int speedIncreaseCount;

    void Awake()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        pointLight = transform.Find("PointLight").GetComponent<Light>();

        Reset();
    }

    public void Update()
    {
        tickCooldown.Update();
        if (tickCooldown.IsComplete && Vector3.Distance(transform.position, playerTransform.position) < 1f)
        {
            Tick();
            tickCooldown.Trigger();
        }

        // Each step adds speedIncrease to speedScalar; with 0.5 and three steps the scalar ends at
        // 2.5.
        if (speedIncreaseCount < maxSpeedIncreases)
        {
            speedIncreaseFrequency.Update();
            if (speedIncreaseFrequency.IsComplete)
            {
                speedIncreaseCount++;
                speedScalar += speedIncrease;

                speedIncreaseFrequency.Trigger();
            }
        }

        // Force is added only while speed is under maxSpeed scaled by the same factor, which caps
        // how fast it travels as the push grows.
        if (Vector3.Magnitude(rigidBody2D.velocity) < maxSpeed * speedScalar)
        {
            rigidBody2D.AddForce((Vector3.Normalize(playerTransform.position - transform.position) * speed * speedScalar * Time.deltaTime));
        }
    }

    public void SetActive(bool active = true)
    {
        gameObject.SetActive(active);
    }

    public void SetPlayerTransform(Transform transform)
    {
        playerTransform = transform;
    }

    public void Reset()
    {
        speedScalar = 1f;
        speedIncreaseCount = 0;

        // Restarting both cooldowns makes the first hit and the first speed step wait a full
        // interval.
        tickCooldown.Trigger();
        speedIncreaseFrequency.Trigger();
    }

    void Tick()
    {
        var abilityObject = ability.GetAbilityObjectInstance(transform);
        abilityObject.transform.position = transform.position;
        abilityObject.Faction = Faction.Evil;
    }

    public void SetElement(Element element)
    {
        ElementColorParticleSystem elementVisual = elementVisuals.GetElementVisual(element);
        if (elementVisual != null)
        {
            // Destroys the previous instance so switching elements leaves only one particle
            // system.
            ClearParticles();
            particles = Instantiate(elementVisual.particleSystem,
                this.transform);
            pointLight.color = elementVisual.color;
        }
    }

    private void ClearParticles()
    {
        if (particles != null)
        {
            Destroy(particles.gameObject);
        }

        particles = null;
    }
}
