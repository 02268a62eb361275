/*
 * An effect that only carries a powerup kind and a scaling mode. It adds a ToString that lists
 * type, powerup, value and duration.
 */
using UnityEngine;

public class AbilityEffectPowerup : AbilityEffect {

    public PowerupEffect powerupEffect;
    public AbilityEffectScalingMode scalingMode;

    public override string ToString() {
        return string.Format("{0} {1} {2} for {3}s", type, powerupEffect, value, duration);
    }

}
