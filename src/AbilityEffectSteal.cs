/*
 * One-shot effect where the caster tries to steal effects from the target, then it removes itself.
 */
using UnityEngine;

public class AbilityEffectSteal : AbilityEffect {

    public override void Apply() {
        base.Apply();
        caster.TryStealAbilityEffects(target, abilityBehavior, value);
        Remove();
    }

}
