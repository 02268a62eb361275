/*
 * Deals a beam's damage at its end point while active. Each time tickFrequency completes, it gets
 * an instance from the ability (passing this transform), stamps the owner's faction on it and
 * triggers the timer again. SetActive also starts and stops the particles.
 */
using UnityEngine;

public class BeamCollisionPoint : MonoBehaviour
{
    public Ability ability;
    public Cooldown tickFrequency;

    private ParticleSystem particles;
    private bool active;
    private Faction faction;

    private void Awake()
    {
        particles = transform.Find("Particles").GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (active)
        {
            tickFrequency.Update();
            if (tickFrequency.IsComplete)
            {
                Tick();
                // The timer is triggered again only after a tick, so ticks come at most once per
                // completed cooldown.
                tickFrequency.Trigger();
            }
        }
    }

    private void Tick()
    {
        ability.GetAbilityObjectInstance(transform).Faction = faction;
    }

    public void SetActive(bool active = true)
    {
        this.active = active;
        if (active)
        {
            particles.Play();
        }
        else
        {
            particles.Stop();
        }
    }

    public void SetFaction(Faction faction)
    {
        this.faction = faction;
    }
}
