/*
 * Spawns powerup instances under this spawner, and each one carries an ability effect drawn at
 * random from the configured list.
 */
using UnityEngine;

public class AbilityEffectPowerupSpawner : Spawner
{
   public Powerup powerup;
   public AbilityEffect[] abilityEffects;

   public override float GetAverageSpawnValue(int level)
   {
      return 0;
   }

   protected override void SpawnSingle(int level, Vector2 position)
   {
      Powerup nextPowerup = Instantiate(powerup, (Vector3)position, Quaternion.identity, this.transform);
      nextPowerup.SetAbilityEffect(GetRandomAbilityEffect());
   }

   private AbilityEffect GetRandomAbilityEffect()
   {
      // With no effects configured, no random draw happens and null is returned.
      if(abilityEffects.Length > 0)
      {
         return abilityEffects[random.Next(0, abilityEffects.Length)];
      }
      return null;
   }
}
