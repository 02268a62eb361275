using System;

/// <summary>
/// One enemy archetype: its stat values, abilities, movement and attack type. The spawner builds
/// enemies from it and the journal shows it.
/// </summary>
[Serializable]
public class EnemyDescriptor
{
    public EnemyArchtype archtype;
    public EnemyArchtypeValue health;
    public EnemyArchtypeValue damageDealt;
    public EnemyArchtypeValue damageRecieved;
    public EnemyArchtypeValue abilitySpeed;
    public EnemyArchtypeValue movementSpeed;
    public Ability[] abilities;
    public EnemyType movementType;
    public EnemyAttackType abilityType;
}
