using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted pick over entries whose weights need not sum to one.
/// </summary>
public class ProbabilityChooser<ProbT, T> where ProbT : Probability<T>
{
	public List<ProbT> probabilities;

	public virtual T Roll()
	{
		float totalChance = GetTotalChance();
		// Example: weights 1 and 3 give a range of 0 to 4, and a value of 2.5 picks the second
		// entry.
		float roll = Random.value * totalChance;
		foreach (ProbT probability in probabilities)
		{
			if (roll < probability.TotalChance)
			{
				return probability.type;
			}
			roll -= probability.TotalChance;
		}
		// Reached only if the list is empty or every weight is zero.
		return default(T);
	}

	private float GetTotalChance()
	{
		float totalChance = 0f;
		foreach (ProbT probability in probabilities)
		{
			totalChance += probability.TotalChance;
		}
		return totalChance;
	}

	public float GetChance(T type)
	{
		foreach (ProbT probability in probabilities)
		{
			if (EqualityComparer<T>.Default.Equals(type, probability.type))
			{
				// A share of the total; zero total weights give NaN.
				return probability.TotalChance / GetTotalChance();
			}
		}
		return 0f;
	}

	/// <summary>
	/// Each modifier entry's chance becomes the modifier of the entries of the same type; entries
	/// it does not list keep their weight, and types missing from this list are skipped.
	/// </summary>
	public void SetChanceModifiers(ProbabilityChooser<ProbT, T> chanceModifiers)
	{
		foreach (ProbT chanceModifier in chanceModifiers.probabilities)
		{
			foreach (ProbT probability in probabilities)
			{
				if (EqualityComparer<T>.Default.Equals(chanceModifier.type, probability.type))
				{
					probability.SetChanceModifier(chanceModifier.chance);
				}
			}
		}
	}

	public void ResetChanceModifiers()
	{
		foreach (ProbT probability in probabilities)
		{
			probability.ResetChanceModifier();
		}
	}
}
