/*
 * Coroutine helpers that set an Animator trigger or bool, then wait for the resulting state to
 * play. WaitForAnimation polls the layer's current state every timeBetweenChecks seconds, at most
 * maxChecks times. When the named state is current, it waits that state's full length and stops.
 * Otherwise it gives up after the polls, which takes 0.2 seconds with the defaults.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AnimatorExtensionMethods
{
	public static IEnumerator WaitForTrigger( this Animator animator, string animationName, int layer = 0, float timeBetweenChecks = 0.1f, int maxChecks = 2 )
	{
		animator.SetTrigger( animationName );
		return animator.WaitForAnimation( animationName, layer, timeBetweenChecks, maxChecks );
	}

	public static IEnumerator WaitForBool( this Animator animator, string animationName, string falseAnimationName, bool value, int layer = 0, float timeBetweenChecks = 0.1f, int maxChecks = 2 )
	{
		animator.SetBool( animationName, value );
		// A false value awaits falseAnimationName, the state expected in that case.
		return animator.WaitForAnimation( value ? animationName : falseAnimationName, layer, timeBetweenChecks, maxChecks );
	}

	private static IEnumerator WaitForAnimation( this Animator animator, string animationName, int layer = 0, float timeBetweenChecks = 0.1f, int maxChecks = 2 )
	{
		int checks = 0;
		while( checks < maxChecks )
		{
			if( animator.GetCurrentAnimatorStateInfo( layer ).IsName( animationName ) )
			{
				yield return new WaitForSeconds( animator.GetCurrentAnimatorStateInfo( layer ).length );
				break;
			}
			yield return new WaitForSeconds( timeBetweenChecks );
			checks++;
		}
	}
}
