/*
 * Parses enum values from strings and draws random members. Each public RandomValue overload hands
 * the private one an index generator, which receives the member count from Enum.GetValues. The
 * generator returns an index in [0, count), since both Random.Range(int, int) and
 * System.Random.Next exclude the maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EnumHelper
{
	public static T Parse<T>( string value, bool ignoreCase = true )
	{
		return (T) Enum.Parse( typeof( T ), value, ignoreCase );
	}

	public static T RandomValue<T>()
	{
		return RandomValue<T>( length => { return GetRandomIndex( length ); } );
	}

	public static T RandomValue<T>( System.Random random )
	{
		return RandomValue<T>( length => { return GetRandomIndex( random, length ); } );
	}

	public static T RandomValue<T>( List<T> exclude, int maxTries = 5 )
	{
		T value;
		int tries = 0;
		do
		{
			tries++;
			value = RandomValue<T>( length => { return GetRandomIndex( length ); } );
		} while( tries < maxTries && exclude != null && exclude.Contains( value ) );
		return value;
	}

	static T RandomValue<T>( Func<int, int> randomIndexFunc )
	{
		Array values = Enum.GetValues( typeof( T ) );
		return (T) values.GetValue( randomIndexFunc( values.Length ) );
	}

	static int GetRandomIndex( System.Random random, int maxValue )
	{
		return random.Next( maxValue );
	}

	static int GetRandomIndex( int maxValue )
	{
		return UnityEngine.Random.Range( 0, maxValue );
	}
}
