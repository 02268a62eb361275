/// <summary>
/// Only Melee and Projectile ability types count as directional.
/// </summary>
public static class AbilityTypeExtensionMethods {

    public static bool IsDirectional(this AbilityType abilityType) {
        return abilityType == AbilityType.Melee || abilityType == AbilityType.Projectile;
    }

}
