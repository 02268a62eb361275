/*
 * Spawns one powerup per call, using the prefab whose element matches an element rolled by the
 * element chooser.
 */
using UnityEngine;

public class PowerupSpawner : Spawner
{
   public Powerup[] powerups;
   public ElementProbabilityChooser elementChooser;

   public override float GetAverageSpawnValue(int level)
   {
      return 0;
   }

   protected override void SpawnSingle(int level, Vector2 position)
   {
      Instantiate(GetPowerup(elementChooser.Roll()), position, Quaternion.identity, this.transform);
   }

   private Powerup GetPowerup(Element element)
   {
      // The first prefab whose element matches wins; with no match, null is returned.
      foreach(Powerup powerup in powerups)
      {
         if(powerup.element == element)
         {
            return powerup;
         }
      }
      return null;
   }
}
