/*
 * Weighted entry whose TotalChance is the base chance, scaled while a modifier is set.
 */
using UnityEngine;

public class Probability<T>
{
	public T type;

	public float chance;

	private bool modified;

	private const float DefaultChanceModifier = 1f;

	private float chanceModifier = DefaultChanceModifier;

	public void ResetChanceModifier()
	{
		modified = false;
		chanceModifier = DefaultChanceModifier;
	}

	public void SetChanceModifier(float chanceModifier)
	{
		modified = true;
		this.chanceModifier = chanceModifier;
	}

	public float TotalChance
	{
		get
		{
			if (!modified)
			{
				return chance;
			}
			// With a zero base the modifier becomes the weight itself, so 0 with modifier 2 gives
			// 2, not 0.
			if (chance == 0f)
			{
				return chanceModifier;
			}
			return chance * chanceModifier;
		}
	}

	public override string ToString()
	{
		return string.Format("{0}: {1} ({2}*{3})", type, TotalChance, chance, chanceModifier);
	}
}
