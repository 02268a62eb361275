/*
 * Spawns effect zones as children, giving each the first ElementEffectZone entry for its element,
 * and tracks the zones that are still live. Every Update drops zones that report Expired.
 * PositionIsOccupied uses Unity's Vector3 equality, which counts positions within about 1e-5 of
 * each other as equal.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectZoneSpawner : Spawner
{
    public Element element;
    public EffectZone effectZone;
    public ElementEffectZone[] elementEffectZones;

    private List<EffectZone> activeEffectZones;

    protected override void Awake()
    {
        base.Awake();
        activeEffectZones = new List<EffectZone>();
    }

    protected override void Update()
    {
        base.Update();
        // Removal happens once a zone is closing, so its position counts as free before its object
        // is destroyed.
        activeEffectZones.RemoveAll(zone => zone.Expired);
    }

    public override float GetAverageSpawnValue(int level)
    {
        return 0f;
    }

    protected override void SpawnSingle(int level, Vector2 position)
    {
        Spawn(element, position);
    }

    /// <summary>
    /// Uses the element field set in the inspector.
    /// </summary>
    public void Spawn(Vector2 position)
    {
        Spawn(element, position);
    }

    public void Spawn(Element element, Vector2 position)
    {
        EffectZone zone = Instantiate(effectZone, position, Quaternion.identity, transform);
        // The element needs an entry; otherwise SetElement receives null.
        zone.SetElement(GetElementEffectZone(element));
        activeEffectZones.Add(zone);
    }

    private ElementEffectZone GetElementEffectZone(Element element)
    {
        foreach (ElementEffectZone elementEffectZone in elementEffectZones)
        {
            if (elementEffectZone.element == element)
            {
                return elementEffectZone;
            }
        }

        return null;
    }

    public bool PositionIsOccupied(Vector3 position)
    {
        foreach (EffectZone effectZone in activeEffectZones)
        {
            if (effectZone.transform.position == position)
            {
                return true;
            }
        }

        return false;
    }
}
