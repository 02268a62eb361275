/// <summary>
/// Collectable fixed to the Shadow element as soon as it wakes.
/// </summary>
public class ElementalAmuletGemCollectable : ElementalAmuletCollectable
{
    protected override void Awake()
    {
        base.Awake();

        SetElement(Element.Shadow);
    }
}
