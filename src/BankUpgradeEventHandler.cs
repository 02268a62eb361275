/// <summary>
/// Callback signature carrying the UpgradeInfo for a bank upgrade.
/// </summary>
public delegate void BankUpgradeEventHandler(UpgradeInfo upgrade);
