/*
 * Coin counter for a price. On each player coin change it colors its text by whether the player's
 * coins cover the current target. SetCanAfford lets a caller set that color directly.
 */
using UnityEngine;

public class PriceCoinDisplay : CoinDisplay
{
	public Color canAffordColor;
	public Color cannotAffordColor;
	
	protected override void Awake()
	{
		base.Awake();
		FindObjectOfType<Player>().OnCoinsChanged( UpdateTextColor );
	}

	public void SetCanAfford( bool canAfford = true )
	{
		SetTextColor( canAfford ? canAffordColor : cannotAffordColor );
	}

	private void UpdateTextColor( int playerCoins )
	{
		SetCanAfford( CanAfford( playerCoins ) );
	}
}
