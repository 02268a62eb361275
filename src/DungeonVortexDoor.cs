/*
 * A vortex door whose effect depends on an element. SetElement stores the element and passes it to
 * the vortex when that vortex is an ElementalVortexParticleSystem. GetEffect returns the object of
 * the first effects entry with that element, or null.
 */
using UnityEngine;

public class DungeonVortexDoor : VortexDoor
{
    private Element element;

    public void SetElement(Element element)
    {
        this.element = element;
        if (vortex is ElementalVortexParticleSystem)
        {
            ((ElementalVortexParticleSystem)vortex).SetElement(element);
        }
    }

    protected override GameObject GetEffect()
    {
        return GetElementEffect(element);
    }

    private GameObject GetElementEffect(Element element)
    {
        foreach (ElementGameObject effect in effects)
        {
            if (effect.element == element)
            {
                return effect.gameObject;
            }
        }
        return null;
    }
}
