/*
 * Holds an ability's authored settings and turns them into configured ability object instances.
 * GetAbilityObjectInstance clones the abilityObject prefab and applies any scale or color set
 * earlier through SetAbilityObjectScale and SetAbilityObjectColor. It then copies behavior, value
 * type and effects onto the clone. Update ticks the cooldown each frame, and IsReady reports when
 * it has finished. GetDescription fills a text template with the value, the value type and the
 * joined effect descriptions.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Ability : MonoBehaviour
{
    public string abilityName;
    public string description;
    public Sprite icon;
    public AbilityType type;
    public AbilityRole role;
    public AbilityBehavior behavior;
    public AbilityObject abilityObject;
    public bool ignoreSilence;
    public bool ignoreGlobalCooldown;
    public bool useBaseDamage;
    public AbilityValueType valueType;
    public float value;
    public float powerScalar;
    public Cooldown cooldown;
    public List<AbilityEffectObject> effects;
    public float AbilityObjectOffset { get; set; }

    void Update()
    {
        cooldown.Update();
    }

    public AbilityObject GetAbilityObjectInstance(Transform parent)
    {
        // Projectiles are cloned with no parent, so they sit at the scene root; every other type
        // is parented under the given transform.
        AbilityObject newAbilityObject = type == AbilityType.Projectile ? Instantiate(abilityObject) : Instantiate(abilityObject, parent);

        // The nullable fields stay null until their setter is called, so an unset scale or color
        // is never applied to the clone.
        if (abilityObjectScale != null) 
        { 
            newAbilityObject.SetScale(new Vector3(abilityObjectScale.Value, abilityObjectScale.Value, abilityObjectScale.Value)); 
        }
        if (abilityObjectColor != null) 
        { 
            newAbilityObject.SetColor(abilityObjectColor.Value); 
        }
        newAbilityObject.Behavior = behavior;
        newAbilityObject.ValueType = valueType;
        newAbilityObject.Effects = effects;

        return newAbilityObject;
    }

    public bool IsReady 
    { 
        get { return cooldown.IsComplete; }
    }

    public int BlockValue 
    { 
        // The result is truncated toward zero: powerScalar 1.7 gives 3.4, which is returned as 3.
        get { return (int)(powerScalar * 2); }
    }

    public string GetDescription()
    {
        // {E} receives the effect descriptions joined with no separator, and an empty effects list
        // gives an empty string.
        return description.Replace("{V}", value.ToString())
                          .Replace("{VT}", valueType.ToString())
                          .Replace("{E}", GetEffectsDescription());
    }

    private string GetEffectsDescription()
    {
        string text = string.Empty;
        foreach (AbilityEffectObject effectObject in effects)
        {
            text += effectObject.abilityEffect.GetDescription();
        }
        return text;
    }

    private float? abilityObjectScale;
    public void SetAbilityObjectScale(float abilityObjectScale)
    {
        this.abilityObjectScale = abilityObjectScale;
    }

    private Color? abilityObjectColor;
    public void SetAbilityObjectColor(Color abilityObjectColor)
    {
        this.abilityObjectColor = abilityObjectColor;
    }
}
