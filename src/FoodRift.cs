/*
 * A rift whose health and lifetime are rolled in Awake. If nothing breaks it, Close plays a sound,
 * waits for the animator's Close trigger and destroys the rift. Good-faction ability hits subtract
 * their ObjectValue from its health. Each point of damage also delays the lifetime cooldown and
 * spawns a hit particle. When health reaches zero or below, Break spawns debris, plays a sound,
 * spawns boss food at the stored level and destroys the rift.
 */
using System.Collections;
using UnityEngine;

public class FoodRift : MonoBehaviour
{
    public RandomIntRange health;
    public RandomFloatRange duration;
    public float hitDurationRefresh;
    public GameObject hitParticles, destroyDebris;
    public AudioClip spawnSound, hitSound, breakSound, closeSound;

    private Animator animator;
    private Cooldown cooldown;
    private int currentHealth;
    private int level;
    private bool closing;

    private const float soundVolume = 0.5f;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        currentHealth = health.Next();
        cooldown = new Cooldown(duration.Next(), true);
    }

    private void Start()
    {
        AudioSourceManager.Instance.PlaySound(spawnSound, transform.position, soundVolume);
    }

    private void Update()
    {
        if (!closing)
        {
            cooldown.Update();

            if (cooldown.IsComplete)
            {
                closing = true;
                StartCoroutine(Close());
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Once health is gone, further hits in the same frame are ignored.
        if (HasHealth && GameLayer.Ability.Contains(collision.gameObject))
        {
            AbilityObjectCollider abilityObject = collision.gameObject.GetComponent<AbilityObjectCollider>();
            if (abilityObject != null && abilityObject.Faction == Faction.Good)
            {
                ReceiveHit(abilityObject.ObjectValue);
            }
        }
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }

    private void ReceiveHit(int damage)
    {
        currentHealth -= damage;
        animator.SetTrigger("Hit");
        AudioSourceManager.Instance.PlaySound(hitSound, transform.position, soundVolume);

        // Damage 3 calls Delay three times with hitDurationRefresh and spawns three particle
        // bursts; damage 0 does neither.
        for (int i=0; i<damage; i++)
        {
            cooldown.Delay(hitDurationRefresh);
            Instantiate(hitParticles, transform.position, Quaternion.identity);
        }

        if (!HasHealth)
        {
            Break();
        }
    }

    private bool HasHealth
    {
        get { return currentHealth > 0; }
    }

    private IEnumerator Close()
    {
        AudioSourceManager.Instance.PlaySound(closeSound, transform.position, soundVolume);
        yield return StartCoroutine(animator.WaitForTrigger("Close"));
        Destroy(gameObject);
    }

    private void Break()
    {
        Instantiate(destroyDebris, transform.position, Quaternion.identity);
        AudioSourceManager.Instance.PlaySound(breakSound, transform.position, soundVolume);
        ItemSpawner.Instance.Spawn(level, transform.position, ItemSpawnType.EnemyBossFood);
        Destroy(gameObject);
    }
}
