/*
 * Runs the shrinking storm zone: each frame it narrows the circle, and while the player stands in
 * the storm it fires an enemy ability at the player on a cooldown. It owns the fog, circle and
 * vortex children, found by name in Awake, and forwards element, position and size calls to them.
 * Changing the element rebuilds a particle set whose radius and position follow the circle and
 * whose playback runs only while the circle shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class Storm : MonoBehaviour
{
    public Element element;
    public float closeRate;

    public float closedTickScalar;
    public Cooldown tickCooldown;
    public Ability ability;

    public StormElementVisual elementVisuals;

    public AudioClip spawnSound;

    GridFog fog;
    StormCircle stormCircle;
    StormVortex stormVortex;

    List<ParticleSystem> particles;
    Transform playerTransform;

    bool particlesVisible = false;

    void Awake()
    {
        fog = transform.Find("Fog").GetComponent<GridFog>();
        stormCircle = transform.Find("StormCircle").GetComponent<StormCircle>();
        stormVortex = transform.Find("StormVortex").GetComponent<StormVortex>();

        // The vortex is given the player here because it has no lookup of its own and reads this
        // transform every Update.
        playerTransform = FindObjectOfType<Player>().transform;
        stormVortex.SetPlayerTransform(playerTransform);
    }

    void Update()
    {
        if (stormCircle.Shrinking)
        {
            // closeRate is size lost per second, and SetCircleSize clamps the result at zero.
            SetCircleSize(stormCircle.Size - closeRate * Time.deltaTime);
        }

        if (stormCircle.PlayerInStorm)
        {
            // The cooldown runs at full rate while shrinking and at closedTickScalar otherwise, so
            // a scalar of 0.5 halves how often a closed storm hits.
            tickCooldown.Update(stormCircle.Shrinking ? 1f : closedTickScalar);
            if (tickCooldown.IsComplete)
            {
                Tick();
                tickCooldown.Trigger();
            }
        }
    }

    public void SetActive(bool active = true)
    {
        gameObject.SetActive(active);
    }

    public void SetVortexActive(bool active = true)
    {
        stormVortex.SetActive(active);
    }

    public void SetCirclePosition(Vector2 position)
    {
        stormCircle.transform.position = position;
        // Keeps the particle ring centred on the circle; particles created by SetElement only move
        // when this runs.
        SetParticlesPosition(position);
    }

    public void SetVortexPosition(Vector2 position)
    {
        stormVortex.transform.position = position;
    }

    public void ResetVortex()
    {
        stormVortex.Reset();
    }

    private void InstantiateParticles(Element element)
    {
        ClearParticles();
        // The list holds the instantiated root first, then its direct child systems, so radius and
        // position are applied to each one.
        particles = new List<ParticleSystem>();

        ElementColorParticleSystem elementVisual = elementVisuals.GetElementVisual(element);
        if (elementVisual != null)
        {
            var elementParticles = Instantiate(elementVisual.particleSystem, 
                transform);

            particles.Add(elementParticles);

            foreach (var particleChild in elementParticles.transform)
            {
                var particleSystem = 
                    ((Transform)particleChild).GetComponent<ParticleSystem>();
                if (particleSystem != null)
                {
                    particles.Add(particleSystem);
                }
            }
        }
    }

    private void ClearParticles()
    {
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                Destroy(particle.gameObject);
            }
            particles.Clear();
        }
    }

    private List<ParticleSystem> FindParticles()
    {
        List<ParticleSystem> foundParticles = new List<ParticleSystem>();

        var elementParticles = transform.Find("Particles")
            .GetComponent<ParticleSystem>();
        foundParticles.Add(elementParticles);

        foreach (var particleChild in elementParticles.transform)
        {
            var particleSystem =
                ((Transform)particleChild).GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                foundParticles.Add(particleSystem);
            }
        }

        return foundParticles;
    }

    private void SetParticlesVisible(bool visible = true)
    {
        // particlesVisible skips repeated Play or Stop calls, since SetCircleSize runs every frame
        // while shrinking. Only the root is started or stopped, which in Unity also drives its
        // children by default.
        if (particles != null && particlesVisible != visible && particles.Count > 0)
        {
            particlesVisible = visible;

            if (visible)
                particles[0].Play();
            else
                particles[0].Stop();
        }
    }

   private void SetParticlesRadius(float radius)
    {
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                var particleShape = particle.shape;
                particleShape.radius = radius;
            }
        }
    }

    private void SetParticlesPosition(Vector2 position)
    {
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                particle.transform.position = position;
            }
        }
    }

    public void SetCircleSize(float size)
    {
        // Size acts as a diameter: a size of 6 gives the particles a shape radius of 3.
        var validSize = Mathf.Max(0, size);
        stormCircle.SetSize(validSize);

        SetParticlesRadius(validSize / 2f);
        SetParticlesVisible(stormCircle.Shrinking);
    }

    public void SetSize(int width, int height)
    {
        fog.SetSize(width, height);
    }

    void Tick()
    {
        var abilityObject = ability.GetAbilityObjectInstance(transform);
        // The ability spawns at the player's position rather than the storm's, so it lands
        // wherever the player is inside the storm.
        abilityObject.transform.position = playerTransform.position;
        abilityObject.Faction = Faction.Evil;
    }

    public void SetElement(Element element)
    {
        ElementColorParticleSystem elementVisual = elementVisuals.GetElementVisual(element);
        // With no visual for the element, the fog colour and particles stay as they were, but the
        // vortex is still given the element.
        if (elementVisual != null)
        {
            fog.SetColor(elementVisual.color);

            InstantiateParticles(element);
        }

        stormVortex.SetElement(element);
    }
}
