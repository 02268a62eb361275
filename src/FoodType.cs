/// <summary>
/// Six food types, from Carrot through Pie.
/// </summary>
public enum FoodType
{
    Carrot,
    Apple,
    Cherry,
    Cheese,
    Chicken,
    Pie
}
