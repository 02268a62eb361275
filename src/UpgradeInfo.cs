/*
 * One upgrade tier: the minimum player level, the coin price, and the number of item slots it
 * adds.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeInfo
{
	public int requiredLevel;
	public int requiredCoins;
	public int slots;
}
