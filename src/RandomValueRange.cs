/*
 * Serializable min/max pairs that draw uniform values from UnityEngine.Random.value and report
 * their width as Range.
 */
using UnityEngine;

[System.Serializable]
public abstract class RandomValueRange<T>
{
	public T minValue;
	public T maxValue;

	public abstract T Next();
	public abstract T Range { get; }
}

[System.Serializable]
public class RandomIntRange : RandomValueRange<int>
{
	public override int Next()
	{
		// RoundToInt rounds halves to even, so 1 to 3 maps [1, 1.5) to 1, [1.5, 2.5] to 2 and
		// (2.5, 3] to 3; each end gets about half the share of the middle.
		return Mathf.RoundToInt( Random.value * ( maxValue - minValue ) + minValue );
	}

	public override int Range { get { return maxValue - minValue; } }
}

[System.Serializable]
public class RandomFloatRange : RandomValueRange<float>
{
	public override float Next()
	{
		return Random.value * ( maxValue - minValue ) + minValue;
	}

	public override float Range { get { return maxValue - minValue; } }
}

[System.Serializable]
public class RandomVector2Range : RandomValueRange<Vector2>
{
	public override Vector2 Next()
	{
		// The two components are drawn independently, so results fill the rectangle between the
		// two corners.
		return new Vector2( Random.value * ( maxValue.x - minValue.x ) + minValue.x, Random.value * ( maxValue.y - minValue.y ) + minValue.y );
	}

	public override Vector2 Range { get { return maxValue - minValue; } }
}
