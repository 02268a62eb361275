/*
 * Animated coin counter. SetValue only sets a target, and Update moves the shown number toward it
 * one step per frame while telling the animator how far there is still to go. GetValue and
 * CanAfford use the target, not the number on screen.
 */
using UnityEngine;

public abstract class CoinDisplay : MonoBehaviour
{
	public float percentChange;

	private int currentValue;
	private int targetValue;

	private Animator animator;
	private ShadowText valueText;

	protected virtual void Awake()
	{
		animator = GetComponent<Animator>();
		valueText = GetComponentInChildren<ShadowText>();
	}

	private void Update()
	{
		int differenceFromTarget = targetValue - currentValue;

		// Set on every frame, including at 0, so the animator sees when the count arrives.
		animator.SetInteger("CoinTargetDifference", differenceFromTarget);

		if( differenceFromTarget != 0 )
		{
			UpdateValue( differenceFromTarget );
			SetDisplayedValue( currentValue );
		}
	}

	public virtual void SetValue( int value )
	{
		targetValue = value;
	}

	public int GetValue()
	{
		return targetValue;
	}

	private void SetDisplayedValue( int value )
	{
		valueText.SetText( string.Format( "{0:n0}", value ) );
	}

	protected void SetTextColor( Color color )
	{
		if( valueText != null )
		{
			valueText.SetColor( color );
		}
	}

	protected bool CanAfford( int playerCoins )
	{
		return playerCoins >= targetValue;
	}

	private void UpdateValue( int differenceFromTarget )
	{
		int absDifferenceFromTarget = Mathf.Abs( differenceFromTarget );
		// The step is |gap| × percentChange, clamped to at least 1 and at most the gap, so it
		// never overshoots. For a gap of 200 with 0.1 the step is 20, and for a gap of 5 it is
		// raised from 0.5 to 1.
		var change = Mathf.Clamp( absDifferenceFromTarget * percentChange, 1.0f, absDifferenceFromTarget ) * Mathf.Sign( differenceFromTarget );
		currentValue += (int)change;
	}
}
