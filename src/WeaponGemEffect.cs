/// <summary>
/// Pairs an element with effects; Initialize builds the weapon effect's tiers and gives it that
/// element.
/// </summary>
[System.Serializable]
public class WeaponGemEffect
{
    public Element element;
    public AbilityEffect abilityEffect;
    public WeaponEffect weaponEffect;

    public void Initialize()
    {
        weaponEffect.Initialize();
        weaponEffect.element = this.element;
    }
}
