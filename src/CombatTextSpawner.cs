/*
 * Buffers combat text and spawns at most one object per frame when the spawn cooldown completes. A
 * backlog beyond maxQueueSize raises an overload scalar between 0 and 1. That scalar speeds the
 * cooldown, spreads spawn positions and shrinks the text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTextSpawner : MonoBehaviour
{

  // Properties
  
  public CombatTextObject combatTextObject;

  public int queueSize;
  public Cooldown spawnCooldown;
  public int maxQueueSize;
  public int maxQueueSizeRange;
  public int overloadCountBoost;
  public float overloadCooldownBoost;
  public Vector2 overloadOffset;
  [Range(0f,1f)]
  public float overloadSizeShrink;

  // Colors

  public Color damageColor;
  public Color healColor;
  public Color critColor;
  public Color dodgeColor;
  public Color infoColor;

  // Size

  public float characterSize;
  public float critCharacterSize;

  Queue<CombatText> spawnQueue;

  float overloadScalar;

  const float defaultSpawnCooldownTimeScale = 1f;

  // Methods

  void Awake()
  {
    spawnQueue = new Queue<CombatText>();
  }

	void Update() 
  {
    // queueSize is refreshed before the scalar is computed, so the reset check in
    // GetQueueOverloadScalar sees this frame's count.
    queueSize = spawnQueue.Count;
    overloadScalar = GetQueueOverloadScalar();
    spawnCooldown.Update(GetSpawnCooldownTimeScale());

    if (spawnQueue.Count > 0 && spawnCooldown.IsComplete)
    {
      Instantiate(spawnQueue.Dequeue());
      spawnCooldown.Trigger();
    }
	}

  public void Spawn(string text, CombatTextType type = CombatTextType.Info)
  {
    spawnQueue.Enqueue(new CombatText(text, type));
  }

  void Instantiate(CombatText combatText)
  {
    CombatTextObject combatTextInstance = Instantiate(combatTextObject, GetSpawnPosition(), Quaternion.identity);
    combatTextInstance.SetText(combatText.text, GetColor(combatText.type), GetCharacterSize(combatText.type));
    combatTextInstance.SetSpeed(combatText.type.GetSpeed());
  }

  Vector3 GetSpawnPosition()
  {
    // Random offset in each axis within plus or minus overloadOffset times the scalar, so text
    // stacks on the spawner's position when there is no overload.
    return transform.position + new Vector3(
      overloadOffset.x * overloadScalar * (Random.value * 2f - 1f),
      overloadOffset.y * overloadScalar * (Random.value * 2f - 1f),
      0f);
  }

  Color GetColor(CombatTextType type)
  {
    switch (type) 
    {
      case CombatTextType.Damage: return damageColor;
      case CombatTextType.Healing: return healColor;
      case CombatTextType.Absorb: return infoColor;
      case CombatTextType.Dodge: return dodgeColor;
      case CombatTextType.Crit: return critColor;
      case CombatTextType.Info: return infoColor;
      case CombatTextType.Xp: return dodgeColor;
      default: return Color.white;
    }
  }

  float GetCharacterSize(CombatTextType type)
  {
    // With a scalar of 0.5 and a shrink of 0.6, size is multiplied by 1 - 0.5 × 0.4 = 0.8. At full
    // overload, size is multiplied by overloadSizeShrink.
    return (type == CombatTextType.Crit ? critCharacterSize : characterSize) * (1f - overloadScalar * (1f - overloadSizeShrink));
  }

  float GetQueueOverloadScalar()
  {
    // With maxQueueSize 5 and maxQueueSizeRange 10, a queue of 10 gives (10 - 5) / 10 = 0.5, and a
    // queue of 15 or more gives 1.
    float queueOverloadScalar = spawnQueue.Count > maxQueueSize ? Mathf.Min(1f, (spawnQueue.Count - maxQueueSize) / (float)maxQueueSizeRange) : 0f;

    // Increase overload scalar immediately, but only reset it once the queue is empty
    return queueOverloadScalar > overloadScalar || queueSize == 0 ? queueOverloadScalar : overloadScalar;
  }

  float GetSpawnCooldownTimeScale()
  {
    // No overload gives 1, and full overload gives 1 + overloadCooldownBoost.
    return defaultSpawnCooldownTimeScale + overloadScalar * overloadCooldownBoost;
  }

  float GetSpawnCount()
  {
    return Mathf.Min(overloadScalar * overloadCountBoost + 1f, spawnQueue.Count);
  }

}
