/*
 * Holds per-element particle visuals and returns the first one whose element matches, or null when
 * none does.
 */
using System;
using UnityEngine;

[Serializable]
public class StormElementVisual
{
   public ElementColorParticleSystem[] elementVisuals;

   public ElementColorParticleSystem GetElementVisual(Element element)
   {
      foreach(ElementColorParticleSystem elementVisual in elementVisuals)
      {
         if(elementVisual.element == element)
            return elementVisual;
      }
      return null;
   }
}
