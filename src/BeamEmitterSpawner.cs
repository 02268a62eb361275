/*
 * Creates beam emitters as children of this spawner and sets each one up from several sources. The
 * descriptor comes from the element. Beam count and rotation speed are rolled for the level. A
 * pulse duration is picked from those the level has reached, and the target comes from the
 * descriptor's behaviour. Call SetTargetTransforms before spawning, because until then both target
 * fields are null and new emitters receive a null target. DestroyAll finds the emitters through
 * the transform hierarchy and runs each one's Destroy coroutine on this spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeamEmitterSpawner : Spawner
{
    public Faction faction;
    public Element element;
    public BeamEmitter beamEmitter; 
    public RandomLevelIntRange beamCount;
    public RandomLevelFloatRange rotationSpeed;
    public BeamEmitterPulseDurationLevel[] pulseDurations;
    public BeamEmitterDescriptor[] descriptors;

    private Transform playerTransform;
    private Transform bossTransform;

    public override float GetAverageSpawnValue(int level)
    {
        return 0.0f;
    }

    /// <summary>
    /// Uses the element field set in the inspector, so spawns routed through the base class always
    /// get that element.
    /// </summary>
    protected override void SpawnSingle(int level, Vector2 position)
    {
        Spawn(element, level, position);
    }

    /// <summary>
    /// The element parameter hides the field, so the descriptor lookup uses whatever the caller
    /// passes.
    /// </summary>
    public void Spawn(Element element, int level, Vector2 position)
    {
        BeamEmitterDescriptor descriptor = GetDescriptor(element);

        // Parenting to this transform is what lets DestroyAll find the emitter later.
        BeamEmitter beamEmitter = Instantiate(this.beamEmitter, position, Quaternion.identity, transform);
        beamEmitter.beamCount = beamCount.Next(level);
        beamEmitter.SetTarget(GetTarget(descriptor.behavior));
        beamEmitter.SetDescriptor(descriptor);
        beamEmitter.SetFaction(faction);
        beamEmitter.rotationSpeed = rotationSpeed.Next(level);
        beamEmitter.pulseDuration = GetPulseDuration(level);
    }

    /// <summary>
    /// The first descriptor whose element matches wins. If none matches, a random entry is used, so
    /// the array must hold at least one descriptor.
    /// </summary>
    private BeamEmitterDescriptor GetDescriptor(Element element)
    {
        foreach (BeamEmitterDescriptor descriptor in descriptors)
        {
            if (descriptor.element == element)
            {
                return descriptor;
            }
        }

        return descriptors[random.Next(0, descriptors.Length)];
    }

    /// <summary>
    /// Only TrackBoss gives the boss. TrackPlayer and every other value give the player.
    /// </summary>
    private Transform GetTarget(BeamEmitterBehavior beamEmitterBehavior)
    {
        switch (beamEmitterBehavior)
        {
            case BeamEmitterBehavior.TrackBoss:
                return bossTransform;

            case BeamEmitterBehavior.TrackPlayer:
                return playerTransform;

            default:
                return playerTransform;
        }
    }

    public void SetTargetTransforms(Transform bossTransform, Transform playerTransform)
    {
        this.bossTransform = bossTransform;
        this.playerTransform = playerTransform;
    }

    public void DestroyAll()
    {
        foreach (Transform child in transform)
        {
            BeamEmitter beamEmitter = child.GetComponent<BeamEmitter>();
            if (beamEmitter != null)
            {
                StartCoroutine(beamEmitter.Destroy());
            }
        }
    }

    /// <summary>
    /// Collects the pulse duration of every entry whose level threshold is at or below the level,
    /// then picks one at random. For entries at levels 1, 5 and 10 and level 6, the candidates are
    /// the first two. At least one threshold must be at or below the level, or the list is empty.
    /// </summary>
    private BeamEmitterPulseDuration GetPulseDuration(int level)
    {
        List<BeamEmitterPulseDuration> pulseDurations = new List<BeamEmitterPulseDuration>();
        foreach (BeamEmitterPulseDurationLevel pulseDurationLevel in this.pulseDurations)
        {
            if (level >= pulseDurationLevel.level)
            {
                pulseDurations.Add(pulseDurationLevel.pulseDuration);
            }
        }

        return pulseDurations[random.Next(0, pulseDurations.Count)];
    }
}
