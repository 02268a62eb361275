/*
 * Pairs a potion rank with the ability effect for that rank.
 */
using System;
using UnityEngine;

[Serializable]
public class AlchemyPotionRankAbilityEffect
{
	public AlchemyPotionRank alchemyPotionRank;
	public AbilityEffect abilityEffect;
}
