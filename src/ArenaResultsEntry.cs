/*
 * One result value on the results panel. It can be set at once or counted toward a target, with
 * steps that shrink and waits that grow as the count nears the target. It also has an alert
 * marker, shown through an animator bool and an "AlertText" child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaResultsEntry : ArenaText
{
	public bool constantWaitTime;
	public float percentChange;
	public float waitTime;

	private Transform alertTransform;

	protected override void Awake()
	{
		base.Awake();
		alertTransform = transform.Find( "AlertText" );
    }

	public void SetAlertVisible( bool visible = true )
	{
		// The animator flag and the AlertText object are switched together, so they always agree.
		animator.SetBool( "Alert", visible );
		alertTransform.gameObject.SetActive( visible );
	}

	public override void SetValue( int value, Func<int, string> stringFormatter = null )
	{
		this.value = value;
		SetValueText( value, stringFormatter );
	}

	public override IEnumerator WaitForSetValue( int value, Func<int, string> stringFormatter = null )
	{
		// The target is stored at once, so GetValue returns the final value even while the count
		// is still running.
		int currentValue = this.value;
		int initialValueDifference = Mathf.Abs( this.value - value );

		this.value = value;

		while( currentValue != value )
		{
			int currentValueDifference = Mathf.Abs( currentValue - value );

			// Each step moves max(1, remaining × percentChange) toward the target, truncated to an
			// int. With percentChange 0.1, counting 0→100 goes 10, 19, 27, … and ends with steps
			// of 1.
			currentValue -= (int)( Mathf.Sign( currentValue - value ) * Mathf.Max( 1.0f, currentValueDifference * percentChange ) );
			SetValueText( currentValue, stringFormatter );

			yield return new WaitForSeconds( GetWaitTime( initialValueDifference, currentValueDifference ) );
		}
	}

	protected override ShadowText FindValueText()
	{
		return transform.Find( "ValueText" ).GetComponent<ShadowText>();
	}

	protected override void SetValueText( string text )
	{
		valueText.SetText( text );
	}

	protected void SetValueText( int value, Func<int, string> stringFormatter = null )
	{
		SetValueText( stringFormatter != null ? stringFormatter( value ) : value.ToString() );
    }

	private float GetWaitTime( int initialValueDifference, int currentValueDifference )
	{
		if( !constantWaitTime )
		{
			// The fraction uses the gap measured before the step, so the first wait is 0 and later
			// waits grow. With waitTime 0.1, an initial gap of 100 and a current gap of 50, the
			// wait is 0.05 s. The loop never runs when the initial gap is 0, so this never divides
			// by zero.
			return waitTime * ( 1.0f - Mathf.Abs( (float)currentValueDifference / (float)initialValueDifference ) );
		}

		return waitTime;
	}
}
