/*
 * Serializable level-tagged values, plus min/max ranges that interpolate linearly by the fraction
 * Character.LevelPercent returns for a level.
 */
using UnityEngine;

[System.Serializable]
public class LevelValue<T>
{
	public int level;
	public T value;
}

[System.Serializable]
public class LevelInt : LevelValue<int>
{
}

[System.Serializable]
public class LevelFloat : LevelValue<float>
{
}

[System.Serializable]
public abstract class LevelValueRange<T>
{
	public T minValue;
	public T maxValue;

	public abstract T GetValue( int level );
}

[System.Serializable]
public class LevelIntRange : LevelValueRange<int>
{
	public override int GetValue( int level )
	{
		// The cast truncates the scaled span: min 10, max 20 and a fraction of 0.55 give 10 +
		// (int)5.5 = 15.
		return minValue + (int) ( ( maxValue - minValue ) * Character.LevelPercent( level ) );
	}
}

[System.Serializable]
public class LevelFloatRange : LevelValueRange<float>
{
	public override float GetValue( int level )
	{
		return minValue + ( maxValue - minValue ) * Character.LevelPercent( level );
	}
}
