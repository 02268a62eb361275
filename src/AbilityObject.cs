/*
 * Base component for spawned ability objects: other code fills in caster, faction, value and
 * effect data, while the object counts down an optional lifespan each frame and removes itself
 * when it completes or TryDestroy is called. Removal first lets any child particle system play out
 * its particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbilityObject : MonoBehaviour
{
    public AbilityType type;
    public Cooldown lifeSpan;

    protected Animator animator;

    SpriteRenderer spriteRenderer;

    bool destroying;

    public Character Caster { get; set; }
    public Faction Faction { get; set; }
    public AbilityBehavior Behavior { get; set; }
    public AbilityValueType ValueType { get; set; }
    public float Value { get; set; }
    public float CritChance { get; set; }
    public bool InstantKill { get; set; }
    public bool Reflected { get; set; }
    public List<AbilityEffectObject> Effects { get; set; }

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        // Requires a child named "Sprite" with a SpriteRenderer, or this line throws.
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        lifeSpan.Trigger();
    }

    protected virtual void Update()
    {
        if(!destroying)
        {
            lifeSpan.Update(1);

            // A lifespan duration of zero or less never completes, so such objects stay until
            // TryDestroy is called.
            if (DurationComplete)
                TryDestroy();
        }
    }

    public void TryDestroy()
    {
        if(!destroying)
        {
            // Set before the coroutine starts so later calls do nothing and Update stops counting
            // down.
            destroying = true;
            StartCoroutine(Destroy());
        }
    }

    protected virtual IEnumerator Destroy()
    {
        float delay = 0;

        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();

        if(ps != null)
        {
            ps.Stop(true);
            float life = ps.GetParticleLifeTime(true);

            // This makes delay equal to the particle lifetime when it is positive.
            if (life > delay)
                delay += (life - delay);
        }

        yield return new WaitForSeconds(delay);

        Destroy(gameObject);
    }

    public void SetSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    public virtual void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public virtual void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    bool DurationComplete
    {
        get
        {
            if (!HasDuration)
                return false;

            return lifeSpan.IsComplete;
        }
    }

    bool HasDuration
    {
        get
        {
            return lifeSpan.duration > 0;
        }
    }
}
