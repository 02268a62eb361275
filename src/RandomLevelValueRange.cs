/*
 * Random ranges whose upper bound rises with level. Next draws uniformly between minValue and the
 * bound that GetMaxValue picks, and the int version rounds the draw.
 */
using UnityEngine;

[System.Serializable]
public abstract class RandomLevelValueRange<T, T2> where T2 : LevelValue<T>
{
	public T minValue;
	public T2[] maxValues;

	public abstract T Next( int level );

	protected abstract bool IsLessThan( T value1, T value2 );

	protected T GetMaxValue( int level )
	{
		T value = minValue;
		// Keeps the largest value among entries whose level is reached, never below minValue, so
		// entry order does not matter. With min 1 and entries {(1, 5), (5, 10)}, level 3 gives 5,
		// level 7 gives 10 and level 0 gives 1.
		foreach( T2 leveledValue in maxValues )
			if( level >= leveledValue.level && IsLessThan( value, leveledValue.value ) )
				value = leveledValue.value;
		return value;
	}
}

[System.Serializable]
public class RandomLevelIntRange : RandomLevelValueRange<int, LevelInt>
{
	protected override bool IsLessThan( int value1, int value2 )
	{
		return value1 < value2;
	}

	public override int Next( int level )
	{
		return Mathf.RoundToInt( Random.value * ( GetMaxValue( level ) - minValue ) + minValue );
	}
}

[System.Serializable]
public class RandomLevelFloatRange : RandomLevelValueRange<float, LevelFloat>
{
	protected override bool IsLessThan( float value1, float value2 )
	{
		return value1 < value2;
	}

	public override float Next( int level )
	{
		return Random.value * ( GetMaxValue( level ) - minValue ) + minValue;
	}
}
