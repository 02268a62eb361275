/*
 * Maps each Axis to its negative and positive Direction pair through a static dictionary, picks
 * one of the pair at random, and swaps horizontal with vertical.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AxisExtensionMethods
{
	static AxisDirections horizontalDirections = new AxisDirections( Direction.Left, Direction.Right );
	static AxisDirections verticalDirections = new AxisDirections( Direction.Down, Direction.Up );

	public static AxisDirections GetDirections( this Axis axis )
	{
		if( directions.ContainsKey( axis ) )
			return directions[ axis ];
		// Any axis not in the dictionary yields null.
		return null;
	}

	public static Direction GetRandomDirection( this Axis axis )
	{
		// Random.value lies in [0, 1], so values below 0.5 pick Left or Down and the rest pick
		// Right or Up.
		return UnityEngine.Random.value < 0.5f ? axis.GetDirections().negativeDirection : axis.GetDirections().positiveDirection;
	}

	public static Axis Opposite( this Axis axis )
	{
		switch( axis )
		{
			case Axis.Horizontal: return Axis.Vertical;
			case Axis.Vertical: return Axis.Horizontal;
		}
		throw new Exception( string.Format( "Axis {0} has no opposite defined.", axis ) );
	}

	/// <summary>
	/// Static fields initialize in textual order, so this dictionary must stay below the two fields
	/// it reads; placed above them, it would store null for both axes.
	/// </summary>
	static Dictionary<Axis, AxisDirections> directions = new Dictionary<Axis, AxisDirections>()
	{
		{ Axis.Horizontal, horizontalDirections },
		{ Axis.Vertical, verticalDirections }
	};
}

public class AxisDirections
{
	public AxisDirections( Direction negativeDirection, Direction positiveDirection )
	{
		this.negativeDirection = negativeDirection;
		this.positiveDirection = positiveDirection;
	}

	public Direction negativeDirection;
	public Direction positiveDirection;
}
