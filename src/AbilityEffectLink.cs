/*
 * A one-shot effect that damages or heals the caster, not the target, by its value, then removes
 * itself straight after applying.
 */
using UnityEngine;

public class AbilityEffectLink : AbilityEffect {

    public override void Apply() {
        base.Apply();
        switch (valueType) {
            case AbilityValueType.Damage:
                caster.TakeDamage(value);
                break;
            case AbilityValueType.Healing:
                caster.Heal(value, true);
                break;
            default: break;
        }
        Remove();
    }

}
