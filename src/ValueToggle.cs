/*
 * A serializable setting that yields either a fixed value or, when random is set, a draw from its
 * range. MinValue and MaxValue otherwise collapse to the fixed value, and the averages take the
 * midpoint of those two. The enabled flag is not read here.
 */
using UnityEngine;

[System.Serializable]
public abstract class ValueToggle<T, T2> where T2 : RandomValueRange<T>
{
	public bool enabled;
	public T value;
	public bool random;
	public T2 randomValueRange;

	public abstract T AverageValue();

	public T GetValue()
	{
		return random ? randomValueRange.Next() : value;
	}

	public T MinValue()
	{
		return random ? randomValueRange.minValue : value;
	}

	public T MaxValue()
	{
		return random ? randomValueRange.maxValue : value;
	}

	public virtual float AverageValueFloat()
	{
		// Vector2Toggle does not override this, so it returns 0 for that type.
		return 0;
	}
}

[System.Serializable]
public class IntToggle : ValueToggle<int, RandomIntRange>
{
	public override int AverageValue()
	{
		// The cast truncates: a range of 1 to 4 averages 2.5 and returns 2.
		return (int) AverageValueFloat();
	}

	public override float AverageValueFloat()
	{
		return ( MinValue() + MaxValue() ) / 2.0f;
	}
}

[System.Serializable]
public class FloatToggle : ValueToggle<float, RandomFloatRange>
{
	public override float AverageValue()
	{
		return AverageValueFloat();
	}

	public override float AverageValueFloat()
	{
		return ( MinValue() + MaxValue() ) / 2.0f;
	}
}

[System.Serializable]
public class Vector2Toggle : ValueToggle<Vector2, RandomVector2Range>
{
	public override Vector2 AverageValue()
	{
		return new Vector2( ( MinValue().x + MaxValue().x ) / 2.0f, ( MinValue().y + MaxValue().y ) / 2.0f );
	}
}
