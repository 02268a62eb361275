/*
 * A Cooldown whose duration is drawn anew from a RandomFloatRange on every Trigger, so successive
 * runs can differ in length.
 */
using UnityEngine;

[System.Serializable]
public class RandomCooldown : Cooldown
{
	public RandomFloatRange randomDuration;

	public RandomCooldown( RandomFloatRange randomDuration, bool startTriggered = false ) : base( randomDuration.Next(), startTriggered )
	{
		this.randomDuration = randomDuration;
	}

	public override void Trigger()
	{
		duration = randomDuration.Next();
		base.Trigger();
	}

	public override bool HasDuration { get { return randomDuration.Range > 0; } }
}
