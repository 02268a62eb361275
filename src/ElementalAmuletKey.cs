/// <summary>
/// Collectable key that adds nothing to the shared collectable behaviour.
/// </summary>
public class ElementalAmuletKey : ElementalAmuletCollectable
{
}
