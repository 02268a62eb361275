/// <summary>
/// Parameterless callback signature for a click on the alchemy recipe panel button.
/// </summary>
public delegate void AlchemyRecipePanelButtonClicked();
