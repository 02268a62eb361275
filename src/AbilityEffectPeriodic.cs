/*
 * Spreads the effect's value over `ticks` equal parts on the target, paced by a repeating
 * Cooldown. Update applies a tick each time the cooldown completes and removes the effect once
 * every tick is counted. After expiry, it applies the remaining ticks at once. SetPercent, Restart
 * and ModifyValue keep currentTick and tickValue in step with the base effect's value and
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityEffectPeriodic : AbilityEffect {

    public int ticks;

    private int currentTick;
    private float tickValue;
    private Cooldown tickCooldown;

    private const float headStart = -0.25f;

    protected override void Awake() {
        base.Awake();
        tickValue = GetTickValue();
        tickCooldown = new Cooldown(GetTickDuration(), true);
        // headstart so that first tick isn't just awaiting tick duration on top of delay duration
        tickCooldown.Delay(headStart);
    }

    protected override void Update() {
        base.Update();
        if (!Expired) {
            tickCooldown.Update();
            if (tickCooldown.IsComplete) {
                if (currentTick < ticks) {
                    Tick();
                }
                else {
                    // This branch is reached only on a completed cooldown after the last tick has
                    // been counted.
                    Remove();
                }
            }
        }
        else {
            if (currentTick < ticks) {
                // This flushes the outstanding ticks so that expiring early does not lose value.
                // Ticks on a dead or missing target are not counted, and the loop still ends.
                for (int i = currentTick; i < ticks; i++) {
                    Tick();
                }
            }
        }
    }

    // for when the caster modifies it via an ability
    public override void ModifyValue(float abilityValue, float abilityValueEffective) {
        base.ModifyValue(abilityValue, abilityValueEffective);
        tickValue = GetTickValue();
    }

    private void Tick() {
        if (target != null && target.Alive) {
            // A tick counts only when it lands on a living target, and each landed tick restarts
            // the cooldown for the next one.
            currentTick++;
            tickCooldown.Trigger();
            switch (valueType) {
                case AbilityValueType.Damage:
                    target.TakeDamage(tickValue);
                    break;
                case AbilityValueType.Healing:
                    target.Heal(tickValue, true);
                    break;
                default: break;
            }
        }
    }

    public override void SetPercent(float percent) {
        base.SetPercent(percent);
        // Example with ticks 4 and percent 0.7: diff is 0.3, so one tick is counted, and 0.05 into
        // the 0.25-long next tick gives a cooldown percent of 1 - 0.2 = 0.8.
        float diff = 1f - percent;
        // fast forward the ticks to reflect percent passed
        currentTick = (int)(diff * ticks);
        // subtract floating point from it to get exact tick duration percentage
        tickCooldown.SetPercent(1f - (diff % (1f / ticks)) * ticks);
    }

    public override void Restart(float value) {
        base.Restart(value);
        currentTick = 0;
        tickValue = GetTickValue();
    }

    public override void Remove() {
        base.Remove();
        // finish all the ticks if it had a set duration before removing
        if (duration > 0) {
            // This only marks the ticks as counted, without calling Tick. Afterwards the catch-up
            // loop in Update has nothing left to apply.
            currentTick = ticks;
        }
    }

    private float GetTickValue() {
        // Example: a value of 50 over 5 ticks gives 10 per tick. With zero ticks, the whole value
        // is used.
        return ticks > 0 ? value / ticks : value;
    }

    private float GetTickDuration() {
        // Example: a duration of 6 over 3 ticks gives 2 seconds. The result is 0 unless both are
        // positive.
        return ticks > 0 && duration > 0 ? duration / ticks : 0;
    }

    public override string ToString() {
        return string.Format("{0}: {1} {2} over {3}s ({4} every {5}s)",
            type, value, valueType, duration, tickValue, tickCooldown == null ? 0 : tickCooldown.duration);
    }

    public override string GetDescription() {
        // Fills the {TD} placeholder with the tick duration and {TVP} with the per-tick value as a
        // percent string.
        return base.GetDescription()
            .Replace("{TD}", GetTickDuration().ToString())
            .Replace("{TVP}", GetPercentString(GetTickValue(), false).ToString());
    }

}
