/*
 * Abstract base for arena number displays. It holds the current int value, the text and the
 * animator. Awake gets the text through the subclass's FindValueText. It also offers a shared
 * minutes:seconds formatter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ArenaText : MonoBehaviour
{
	protected int value;

	protected ShadowText valueText;
	protected Animator animator;

	protected abstract ShadowText FindValueText();

	public abstract void SetValue( int value, Func<int, string> stringFormatter = null );
	public abstract IEnumerator WaitForSetValue( int value, Func<int, string> stringFormatter = null );

	protected abstract void SetValueText( string text );

	protected virtual void Awake()
	{
		valueText = FindValueText();
		animator = GetComponent<Animator>();
	}

	public int GetValue()
	{
		return value;
	}

	public static string GetTimeString( int timeSeconds )
	{
		var timeSpan = TimeSpan.FromSeconds( timeSeconds );
		// Only the Minutes and Seconds parts are used, so hours are dropped. For example, 3725
		// seconds (1 h 2 min 5 s) shows as "02:05".
		return string.Format( "{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds );
	}
}
