/*
 * Coin counter that follows the player's coin total and retargets on each coins-changed
 * notification.
 */
using UnityEngine;

public class PlayerCoinDisplay : CoinDisplay
{
	protected override void Awake()
	{
		base.Awake();
		FindObjectOfType<Player>().OnCoinsChanged( SetValue );
	}
}
