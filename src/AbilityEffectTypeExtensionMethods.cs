/*
 * Only Link effects report that they ignore death; every other effect type returns false.
 */
using UnityEngine;

public static class AbilityEffectTypeExtensionMethods {

    public static bool IgnoresDeath(this AbilityEffectType abilityEffectType) {
        switch (abilityEffectType) {
            case AbilityEffectType.Link:
                return true;
            default:
                return false;
        }
    }

}
