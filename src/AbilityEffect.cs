/*
 * Implements a timed effect placed on a target character, which ticks its own cooldown each frame
 * and removes itself when that runs out. Callers set caster and target, may adjust value through
 * ModifyValue and the diminishing-returns factor, and then call Apply, which subclasses override
 * to do their work. Remove starts a coroutine that stops the particle visual, triggers its
 * animator, waits for the particles to fade and then destroys the GameObject. Restart re-times a
 * live effect with a new value, rebuilding its visual and replaying its sound.
 */
using System.Collections;
using UnityEngine;

public class AbilityEffect : MonoBehaviour
{
    public string effectName;
    public string description;
    public Element element;
    public Sprite icon;
    public AudioClip sound;
    public GameObject visual;
    public AbilityEffectType type;
    public AbilityBehavior abilityBehavior;
    public float value;
    public float duration;
    public AbilityValueType valueType;
    public AbilityEffectValueModifier valueModifier;
    public int maxStackCount;
    public bool diminishingReturns;
    public bool alchemyPotion;

    protected Character caster;
    protected Character target;
    private Cooldown cooldown;
    private bool removing;
    private float diminishingReturnsValue;
    private GameObject instantiatedVisual;

    public bool Restarted { get; set; }

    /// <summary>
    /// A maxStackCount equal to this sentinel means there is no stacking limit, and StackCountText
    /// then shows nothing.
    /// </summary>
    const int infiniteStackCount = -1;

    protected virtual void Awake()
    {
        // The cooldown is built from duration as it stands at Awake, so a later change to duration
        // only counts after Restart builds a new one.
        this.cooldown = new Cooldown(duration, true);
        InstantiateVisual();
    }

    protected virtual void Update()
    {
        // The factor passed to the cooldown doubles with each diminishing-returns step: a value of
        // 0 gives 1, and a value of 2 gives 4.
        cooldown.Update(Mathf.Pow(2, diminishingReturnsValue));
        if (Expired && !removing)
        {
            Remove();
        }
    }

    public virtual void Apply()
    {
        Debug.Log(string.Format("{0} applies {1} to {2}", caster, this, target));
        PlaySound();
    }

    public virtual void Remove()
    {
        if (!removing)
        {
            Debug.Log(string.Format("{0} Removes {1}", target, this));
            // The flag is set before the coroutine starts, so neither the Update check nor a
            // repeated call can start a second one.
            removing = true;
            cooldown.Reset(0);
            StartCoroutine(Destroy());
        }
    }

    private IEnumerator Destroy()
    {
        float fadeOutTime = 0.0f;
        if(instantiatedVisual != null)
        {
            var particleSystem = instantiatedVisual.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                yield return null;
                particleSystem.Stop(true);
                fadeOutTime = particleSystem.GetParticleLifeTime(true);
            }

            var animator = instantiatedVisual.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("End");
            }
        }
        yield return new WaitForSeconds(fadeOutTime);
        // This call resolves to Unity's Object.Destroy, because the private Destroy takes no
        // arguments. The visual goes with this object, since it was instantiated as its child.
        Destroy(this.gameObject);
    }

    public void SetCaster(Character caster)
    {
        this.caster = caster;
    }

    public void SetTarget(Character target)
    {
        this.target = target;
    }

    public virtual void ModifyValue(float abilityValue, float abilityValueEffective)
    {
        // This overwrites value with a result computed from the current value, so calls compound.
        // With AbilityValuePercent, value 0.5 and abilityValue 40 give 20, and a second call with
        // 40 gives 800.
        value = GetModifiedValue(abilityValue, abilityValueEffective, target);
    }

    /// <summary>
    /// In the three scaled modes value acts as a multiplier; for example, TargetHealthPercent with
    /// value 0.1 and TotalHealth 200 returns 20. target is read only in that mode, and any other
    /// modifier returns value unchanged.
    /// </summary>
    public float GetModifiedValue(float abilityValue, float abilityValueEffective, Character target)
    {
        switch (valueModifier)
        {
            case AbilityEffectValueModifier.AbilityValuePercent:
                return value * abilityValue;
            case AbilityEffectValueModifier.AbilityValuePercentEffective:
                return value * abilityValueEffective;
            case AbilityEffectValueModifier.TargetHealthPercent:
                return value * target.TotalHealth;
            default:
                return value;
        }
    }

    public void SetDiminishingReturnsValue(float diminishingReturnsValue)
    {
        this.diminishingReturnsValue = diminishingReturnsValue;
    }

    public virtual string GetDefaultDescription()
    {
        return string.Format("{0} by {1} for {2}s", type, value, duration);
    }

    public virtual string GetDescription()
    {
        // When no template is authored, the overridable default text is used instead. With value
        // 0.25, {VP} becomes 25% and {VPI} becomes 75%. With value 1.25, {VPN} becomes 25%, and
        // {DM} turns a duration of 90 into 1.5.
        string description = string.IsNullOrEmpty(this.description) ? GetDefaultDescription() : this.description;
        description = description.Replace("{V}", value.ToString());
        description = description.Replace("{VP}", GetPercentString(value));
        description = description.Replace("{VPI}", GetPercentString(1 - value));
        description = description.Replace("{VPN}", GetPercentString(value, true));
        description = description.Replace("{VT}", valueType.ToString());
        description = description.Replace("{D}", duration.ToString());
        description = description.Replace("{DM}", (duration / 60.0f).ToString("0.#"));
        if (diminishingReturns)
        {
            description += " (Diminishing)";
        }
        return description;        
    }

    protected string GetPercentString(float value, bool normalized = false)
    {
        // When normalized is true, 1 is subtracted first. Up to two decimals are kept, so 0.3333
        // becomes 33.33%.
        return string.Format("{0}%", ((normalized ? value - 1 : value) * 100).ToString("0.##"));
    }

    public bool IsSame(AbilityEffect otherAbilityEffect)
    {
        // Two effects match by effectName alone, whatever their type or value.
        return effectName == otherAbilityEffect.effectName;
    }

    public bool InfiniteStackCount
    {
        get { return maxStackCount == infiniteStackCount; }
    }

    public virtual void SetPercent(float percent)
    {
        cooldown.SetPercent(percent);
    }

    public float Percent
    {
        get {  return cooldown.Percent; }
    }

    public bool Expired
    {
        get { return cooldown.IsComplete; }
    }

    public virtual void Restart(float value)
    {
        // The removing flag and the diminishing-returns factor are left as they are; only value,
        // timing, visual and sound are renewed.
        Restarted = true;
        this.value = value;
        this.cooldown = new Cooldown(duration, true);
        InstantiateVisual();
        PlaySound();
    }

    private void InstantiateVisual()
    {
        // Any previous visual is destroyed first, so at most one instance hangs under this effect.
        if (instantiatedVisual != null)
        {
            Destroy(instantiatedVisual.gameObject);
        }
        if (visual != null)
        {
            instantiatedVisual = Instantiate(visual, transform);
        }
    }

    public string StackCountText
    {
        get { return InfiniteStackCount ? string.Empty : string.Format("max: {0}", maxStackCount); }
    }

    protected void PlaySound()
    {
        if (sound != null)
        {
            AudioSourceManager.Instance.PlaySound(sound, transform.position, AudioSourceManager.Instance.abilityEffectVolume);
        }
    }
}
