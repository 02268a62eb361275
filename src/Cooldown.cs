/*
 * A countdown that the caller ticks with Update each frame. Trigger loads the full duration,
 * Update subtracts scaled Time.deltaTime while time remains, and the timer is complete once the
 * remainder reaches zero or below. Delay adds time capped at duration, Reset cuts the remainder
 * once per trigger, and the Percent properties report the fraction left.
 */
using UnityEngine;

[System.Serializable]
public class Cooldown
{
	public float duration;
	public float CurrentDuration { get; private set; }
	bool reseting = false;

	public Cooldown( float duration, bool startTriggered = false )
	{
		this.duration = duration;
		if( startTriggered )
			Trigger();
	}

	public void Update( float timeScale = 1 )
	{
		// An overshoot is clamped on the following call: 0.05 s left and a 0.1 s frame give -0.05,
		// and the next call sets 0.
		if( IsRunning )
			CurrentDuration -= Time.deltaTime * timeScale;
		else if( CurrentDuration < 0 )
			CurrentDuration = 0;
	}

	public virtual void Trigger()
	{
		CurrentDuration = duration;
		reseting = false;
	}

	public void Delay( float delay )
	{
		CurrentDuration += delay;
		if( CurrentDuration > duration )
			CurrentDuration = duration;
	}

	public void SetPercent( float percent )
	{
		CurrentDuration = duration * percent;
	}

	public void Reset( float resetDelay = 0f )
	{
		// Only the first Reset after a Trigger acts; later calls are ignored until Trigger clears
		// the flag.
		if( !reseting )
		{
			reseting = true;
			if( CurrentDuration > resetDelay )
				CurrentDuration = resetDelay;
		}
	}

	public bool Reseting { get { return reseting && !IsComplete; } }
	public bool IsRunning { get { return CurrentDuration > 0; } }
	public bool IsComplete { get { return CurrentDuration <= 0; } }
	public virtual bool HasDuration { get { return duration > 0; } }

	public float DurationElapsed { get { return IsComplete ? 0 : duration-CurrentDuration; } }
	/// <summary>
	/// Fraction remaining: 0.5 s left of 2 s gives 0.25. It is zero when stopped or when duration
	/// is not positive, which avoids dividing by zero.
	/// </summary>
	public float Percent { get { return IsRunning && HasDuration ? CurrentDuration / duration : 0; } }
	public float PercentInverse { get { return 1 - Percent; } }
}
