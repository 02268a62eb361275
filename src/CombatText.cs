/// <summary>
/// Queued entry pairing the text to display with its style type.
/// </summary>
public class CombatText
{
  public string text;
  public CombatTextType type;

  public CombatText(string text, CombatTextType type)
  {
    this.text = text;
    this.type = type;
  }
}
