/*
 * Rolls rarity by weight, then with probability upgradeChance bumps it one tier, never past
 * Artifact.
 */
using System;
using UnityEngine;

[Serializable]
public class RarityProbabilityChooser : ProbabilityChooser<RarityProbability, Rarity>
{
	public float upgradeChance;

	public override Rarity Roll()
	{
		Rarity rarity = base.Roll();
		// The upgrade is rolled even for Artifact, but only applied below it.
		if (ShouldUpgrade() && rarity < Rarity.Artifact)
		{
			Debug.Log(string.Format("Upgrading {0} to {1}", rarity, rarity + 1));
			rarity = rarity + 1;
		}
		return rarity;
	}

	private bool ShouldUpgrade()
	{
		return UnityEngine.Random.value <= upgradeChance;
	}
}
