/*
 * Tiered upgrade widget. Level indexes the upgrades array, and the current tier's info fills in
 * the required level, the price and whether the button can be used. A click passes the current
 * tier to the tryUpgrade subscribers, which check the requirements and call ExecuteUpgrade to move
 * up. One icon is shown per level. At the last level the requirements and the button are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class Upgrade : MonoBehaviour
{
	public GameObject upgradeIcon;
	public AudioClip upgradeSound;
	public string upgradeName;
	public UpgradeInfo[] upgrades;
	/// <summary>
	/// Public delegate field. Its subscribers decide whether an upgrade happens.
	/// </summary>
	public BankUpgradeEventHandler tryUpgrade;
	public Color defaultColor;
	public Color invalidColor;

	private Transform upgradeIcons;
	private ShadowText requiredLevel;
	private PriceCoinDisplay requiredCoins;
	private Button upgradeButton;

	public int Level { get; private set; }

	private void Awake()
	{
		upgradeIcons = transform.Find( "UpgradeIcons" );
		requiredLevel = transform.Find( "RequiredLevelPanel" ).Find( "RequiredLevelText" ).GetComponent<ShadowText>();
		requiredCoins = transform.Find( "RequiredCoins" ).GetComponent<PriceCoinDisplay>();
		upgradeButton = transform.Find( "UpgradeButton" ).GetComponent<Button>();

		upgradeButton.onClick.AddListener( UpgradeButtonClicked );
		UpdateUpgradeIcons();
	}

	private void UpgradeButtonClicked()
	{
		var upgradeInfo = GetCurrentUpgradeInfo();

		// Nothing happens with no subscriber, or when every tier is already done.
		if( tryUpgrade != null && upgradeInfo != null )
		{
			tryUpgrade( upgradeInfo );
		}
	}

	public void ExecuteUpgrade()
	{
		// The level is raised only here and is not checked, so callers must check the requirements
		// first.
		++Level;
		UpdateUpgradeIcons();

		AudioSourceManager.Instance.PlayOneShot( upgradeSound, 1.0f );
	}

	private void UpdateUpgradeIcons()
	{
		ClearUpgradeIcons();

		for( int i = 0; i < Level; ++i )
		{
			Instantiate( upgradeIcon, upgradeIcons );
		}
	}

	private void ClearUpgradeIcons()
	{
		foreach( Transform iconTransform in upgradeIcons )
		{
			// Destroy is deferred to the end of the frame, so no child is skipped while destroying
			// them in this loop.
			Destroy( iconTransform.gameObject );
		}
	}

	public void UpdateUI( int playerLevel, int playerCoins )
	{
		var upgradeInfo = GetCurrentUpgradeInfo();
		
		if( upgradeInfo != null )
		{
			bool validLevel = playerLevel >= upgradeInfo.requiredLevel;
			bool validCoins = playerCoins >= upgradeInfo.requiredCoins;

			requiredLevel.SetText( upgradeInfo.requiredLevel.ToString() );
			requiredLevel.SetColor( GetTextColor( validLevel ) );

			requiredCoins.SetValue( upgradeInfo.requiredCoins );
			requiredCoins.SetCanAfford( validCoins );

			// The button can be used only when both the level and the coins are enough.
			upgradeButton.interactable = validLevel && validCoins;
		}

		// With 3 tiers, Level 3 gives no current info, so the block above is skipped and the
		// widgets are hidden.
		if( Level == upgrades.Length )
		{
			requiredLevel.gameObject.SetActive( false );
			requiredCoins.gameObject.SetActive( false );
			upgradeButton.gameObject.SetActive( false );
		}
	}

	public void SetUpgradeLevel( int level )
	{
		// A level above the tier count is ignored, and the current Level is kept.
		if( level <= upgrades.Length )
		{
			Level = level;
			UpdateUpgradeIcons();
		}
	}

	private UpgradeInfo GetCurrentUpgradeInfo()
	{
		// A null array counts as no tiers.
		if( upgrades != null && upgrades.Length > Level )
		{
			return upgrades[ Level ];
		}

		return null;
	}

	private Color GetTextColor( bool validCondition )
	{
		if( !validCondition )
		{
			return invalidColor;
		}

		return defaultColor;
	}
}
