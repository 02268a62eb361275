/*
 * Names the lowest and highest tiers and converts a tier to its enum value plus one.
 */
using UnityEngine;

//Tier extensions
public static class TierExtensionMethods
{
   public const Tier minTier = Tier.Tier1;
   public const Tier maxTier = Tier.Tier4;

   public static int ToInt(this Tier tier)
   {
      return (int)tier+1;
   }
}
