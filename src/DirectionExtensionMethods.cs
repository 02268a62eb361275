/*
 * Classifies a Direction by axis and gives its sign, opposite, unit vector and an angle;
 * GetDirections builds a fresh list of all four on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DirectionExtensionMethods
{
	public static bool IsHorizontal( this Direction direction )
	{
		return direction == Direction.Left || direction == Direction.Right;
	}

	public static bool IsVertical( this Direction direction )
	{
		return direction == Direction.Up || direction == Direction.Down;
	}

	public static int Value( this Direction direction )
	{
		// Down and Left give -1; every other value, including any outside the four named ones,
		// gives +1.
		return ( direction == Direction.Down || direction == Direction.Left ) ? -1 : 1;
	}

	public static Direction Opposite( this Direction direction )
	{
		switch( direction )
		{
			case Direction.Down: return Direction.Up;
			case Direction.Up: return Direction.Down;
			case Direction.Left: return Direction.Right;
			case Direction.Right: return Direction.Left;
		}
		// Reached only for values outside the four handled cases, as is the throw in ToVector.
		throw new Exception( string.Format( "Direction {0} has no opposite defined.", direction ) );
	}

	public static Vector2 ToVector( this Direction direction )
	{
		switch( direction )
		{
			case Direction.Down: return Vector2.down;
			case Direction.Up: return Vector2.up;
			case Direction.Left: return Vector2.left;
			case Direction.Right: return Vector2.right;
		}
		throw new Exception( string.Format( "Direction {0} has no Vector2 defined.", direction ) );
	}

	public static List<Direction> GetDirections()
	{
		List<Direction> directions = new List<Direction>();
		directions.Add( Direction.Down );
		directions.Add( Direction.Left );
		directions.Add( Direction.Right );
		directions.Add( Direction.Up );
		return directions;
	}

	public static float GetNormalAngle( this Direction direction )
	{
		// The angle comes from the enum's underlying integer as (n - 1) × 90, so a member with
		// value 1 gives 0 degrees and one with value 3 gives 180.
		return ((int)direction-1)*90;
	}
}
