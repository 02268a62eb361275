/*
 * Switches the target's faction when applied and switches it back when removed.
 */
using UnityEngine;

public class AbilityEffectFactionSwitch : AbilityEffect
{
    public override void Apply()
    {
        base.Apply();
        target.SwitchFactions();
    }

    public override void Remove()
    {
        target.SwitchFactions();
        base.Remove();
    }
}
