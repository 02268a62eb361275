/// <summary>
/// Callback signature carrying the ElementalAmuletCollectable that was collected.
/// </summary>
public delegate void ElementalAmuletOnCollected(ElementalAmuletCollectable collectable);
