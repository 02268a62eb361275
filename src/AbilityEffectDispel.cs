/*
 * Strips the target's effects of one behavior when applied, then removes itself at once.
 */
using UnityEngine;

public class AbilityEffectDispel : AbilityEffect
{
    public AbilityBehavior dispelAbilityBehavior;

    public override void Apply()
    {
        target.effects.RemoveAll(dispelAbilityBehavior);
        base.Apply();
        Remove();
    }
}
